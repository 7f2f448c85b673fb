using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    /// <summary>
    /// Liste déroulante avec un texte d'invite affiché tant que rien n'est choisi.
    /// </summary>
    public class ValderelPicker : Picker
    {
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(ValderelPicker), null);

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }
    }
}
