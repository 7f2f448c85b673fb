using Xamarin.Forms;

namespace Demat.View.Controls
{
    public partial class NombreAnimauxTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Both templates are set from the page XAML; the selection logic lives in the other part
        /// of this partial class.
        /// </summary>
        public DataTemplate TemplateAbattoir { get; set; }
        public DataTemplate TemplateTransfert { get; set; }
    }
}
