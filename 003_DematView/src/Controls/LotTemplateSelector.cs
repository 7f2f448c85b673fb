using Demat.ViewModel.Objects;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    /// <summary>
    /// Choisit le modèle d'un lot chargé : lot venu d'un bon d'enlèvement, ou autre lot saisi par le chauffeur (IDM à saisir).
    /// </summary>
    public class LotTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TemplateLot { get; set; }

        public DataTemplate TemplateAutreLot { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return ((LotSaisiChauffeur)item).IDM == null ? TemplateLot : TemplateAutreLot;
        }
    }
}
