/*
 * Registers the Android background service implementation with the shared container; the static
 * flag makes every later call return early.
 */
using Demat.Business.BusinessService.Interface;
using Demat.Droid.Service;
using GalaSoft.MvvmLight.Ioc;
namespace Demat.Droid
{
    public static class InitializationDroid
    {
        private static bool Initialized { get; set; }

        public static void Execute()
        {
            if (Initialized) return;

            SimpleIoc.Default.Register<IBackgroundService, BackgroundService>();

            Initialized = true;
        }
    }
}
