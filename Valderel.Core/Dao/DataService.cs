/*
 * Resolves the IDataService registered in SimpleIoc.Default on every read of Instance, without
 * caching it.
 */
using GalaSoft.MvvmLight.Ioc;

namespace Valderel.Core.Dao
{
    public static class DataService
    {
        public static IDataService Instance
        {
            get
            {
                return SimpleIoc.Default.GetInstance<IDataService>();
            }
        }
    }
}
