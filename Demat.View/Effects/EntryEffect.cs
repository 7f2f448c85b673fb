using Xamarin.Forms;

namespace Demat.View.Effects
{
    /// <summary>
    /// Couleurs d'une zone de saisie (texte et barre), et barre rose en erreur (rendu par Demat.Droid.Effects.EntryEffect).
    /// </summary>
    public class EntryEffect : RoutingEffect
    {
        public EntryEffect() : base("Demat.EntryEffect")
        {
        }

        /// <summary>Couleur du texte et de la barre hors erreur.</summary>
        public Color ForegroundColor { get; set; } = Color.Default;
    }
}
