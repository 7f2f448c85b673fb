// Stand-in de Rg.Plugins.Popup (paquet non servi ici) : page affichée en popup au-dessus de la page courante.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>Page affichée en popup par <see cref="Services.PopupNavigation"/>.</summary>
    public class PopupPage : ContentPage
    {
        /// <summary>Animation d'ouverture et de fermeture.</summary>
        public IPopupAnimation Animation { get; set; } = new ScaleAnimation();

        /// <summary>Touche retour : faux ferme la popup (vrai la garde ouverte).</summary>
        protected override bool OnBackButtonPressed() => false;
    }
}
