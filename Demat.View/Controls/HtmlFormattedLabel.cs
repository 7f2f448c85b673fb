using Xamarin.Forms;

namespace Demat.View.Controls
{
    /// <summary>
    /// Libellé dont le texte est du HTML (mis en forme par HtmlFormattedLabelRenderer sur Android).
    /// </summary>
    public class HtmlFormattedLabel : Label
    {
    }
}
