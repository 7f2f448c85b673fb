using Xamarin.Forms;

namespace Demat.View.Controls
{
    /// <summary>
    /// Vue web de l'application PWA.
    /// </summary>
    public class CustomWebView : WebView
    {
    }
}
