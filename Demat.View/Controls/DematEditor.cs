using Xamarin.Forms;

namespace Demat.View.Controls
{
    /// <summary>
    /// Zone de saisie multiligne Demat (commentaires, réponses longues).
    /// </summary>
    public class DematEditor : Editor
    {
    }
}
