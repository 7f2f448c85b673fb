/*
 * Resolves the INFCService from SimpleIoc.Default on every read of Instance, without caching the
 * result.
 */
using GalaSoft.MvvmLight.Ioc;

namespace Valderel.Core.Networking
{
    public static class NFCService
    {
        public static INFCService Instance
        {
            get
            {
                return SimpleIoc.Default.GetInstance<INFCService>();
            }
        }
    }
}
