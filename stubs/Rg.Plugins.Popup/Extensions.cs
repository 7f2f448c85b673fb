// Stand-in de Rg.Plugins.Popup (paquet non servi ici) : méthodes d'extension de INavigation vers la pile des popups.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    /// <summary>Ouvre et ferme des popups depuis la navigation d'une page.</summary>
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
            => PopupNavigation.Instance.PushAsync(page, animate);

        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
            => PopupNavigation.Instance.PopAsync(animate);
    }
}
