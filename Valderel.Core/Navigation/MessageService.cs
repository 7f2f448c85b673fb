/*
 * Resolves the IMessageService from SimpleIoc.Default on every read of Instance, so it must be
 * registered there first.
 */
using GalaSoft.MvvmLight.Ioc;

namespace Valderel.Core.Navigation
{
    public static class MessageService
    {
        public static IMessageService Instance
        {
            get
            {
                return SimpleIoc.Default.GetInstance<IMessageService>();
            }
        }
    }
}
