namespace Valderel.Core.Forms.Extensions
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Properties;

    /// <summary>
    /// The translate <see cref="IMarkupExtension"/> extension.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        /// <inheritdoc/>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A missing or blank key yields an empty string rather than a lookup.
            if (string.IsNullOrWhiteSpace(this.Text))
            {
                return string.Empty;
            }

            // When the application resources lack the key, fall back to the library resources,
            // then to the key itself, so that a partial resource set raises no exception.
            string resourceResult = ValderelApplication.Current.ResourceManager.GetString(
                this.Text,
                ValderelApplication.Current.Culture);

            // The library resources are searched with the application culture, not with the
            // culture of the library resource class.
            if (resourceResult == null)
            {
                resourceResult = FormsResources.ResourceManager.GetString(this.Text, ValderelApplication.Current.Culture); 
            }

            if (resourceResult == null)
            {
                // Showing the key itself makes a missing translation visible on screen instead of
                // leaving the text blank.
                resourceResult = this.Text;                
            }

            return resourceResult;
        }

        /// <summary>
        /// Gets or sets the string key that references the translated string.
        /// </summary>
        public string Text { get; set; }
    }
}
