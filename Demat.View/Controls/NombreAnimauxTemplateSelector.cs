/*
 * Chooses which of two XAML-supplied templates renders each LotAffiche item, depending on whether
 * its Poids is set.
 */
using Demat.ViewModel.Objects;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    public partial class NombreAnimauxTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Both templates are set from the page XAML.
        /// </summary>
        public DataTemplate TemplateAbattoir { get; set; }
        public DataTemplate TemplateTransfert { get; set; }


        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The cast is direct, so an item that is not a LotAffiche throws InvalidCastException
            // rather than getting a default template.
            return ((LotAffiche)item).Poids == null ? TemplateAbattoir : TemplateTransfert;
        }
    }
}
