/*
 * Shows an HTML string in a web view by turning each change of the bindable Html property into a
 * new HtmlWebViewSource.
 */
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    /// <summary>
    /// Affiche un texte HTML.
    /// </summary>
    public class ValderelHtmlView : WebView
    {
        public static readonly BindableProperty HtmlProperty =
            BindableProperty.Create(nameof(Html), typeof(string), typeof(ValderelHtmlView), null, propertyChanged: OnHtmlChanged);

        public string Html
        {
            get { return (string)GetValue(HtmlProperty); }
            set { SetValue(HtmlProperty, value); }
        }

        /// <summary>
        /// Each new value replaces Source with a fresh source, and a null string gives a source
        /// whose Html is null.
        /// </summary>
        private static void OnHtmlChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ValderelHtmlView)bindable).Source = new HtmlWebViewSource { Html = (string)newValue };
        }
    }
}
