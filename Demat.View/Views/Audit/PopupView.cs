using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Demat.View.Views.Audit
{
    /// <summary>
    /// Popup dont le contenu est donné par la page qui l'ouvre.
    /// </summary>
    public class PopupView : PopupPage
    {
        /// <summary>
        /// Ferme la popup.
        /// </summary>
        public void RemovePage()
        {
            PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}
