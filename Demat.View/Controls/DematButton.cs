using Xamarin.Forms;

namespace Demat.View.Controls
{
    /// <summary>
    /// Bouton Demat (rendu par DematButtonRenderer sur Android).
    /// </summary>
    public class DematButton : Button
    {
    }
}
