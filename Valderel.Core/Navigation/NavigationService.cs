/*
 * Resolves the INavigationService from SimpleIoc.Default on every read of Instance, the same
 * registration the view model base resolves.
 */
using GalaSoft.MvvmLight.Ioc;

namespace Valderel.Core.Navigation
{
    public static class NavigationService
    {
        public static INavigationService Instance
        {
            get
            {
                return SimpleIoc.Default.GetInstance<INavigationService>();
            }
        }
    }
}
