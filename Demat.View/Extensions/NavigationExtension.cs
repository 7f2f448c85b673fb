using Rg.Plugins.Popup.Services;

namespace Demat.View.Extensions
{
    /// <summary>
    /// Accès à la navigation des popups depuis les pages.
    /// </summary>
    public static class NavigationExtension
    {
        /// <summary>
        /// Pile des popups de l'application.
        /// </summary>
        public static IPopupNavigation PopupNavigation => Rg.Plugins.Popup.Services.PopupNavigation.Instance;
    }
}
