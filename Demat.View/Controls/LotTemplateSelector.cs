using Demat.ViewModel.Objects;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    /// <summary>
    /// Choisit le modèle d'un lot chargé : lot venu d'un bon d'enlèvement (nombre annoncé), ou autre lot ajouté par le
    /// chauffeur (IDM et type à saisir).
    /// </summary>
    public class LotTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TemplateLot { get; set; }

        public DataTemplate TemplateAutreLot { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return ((LotSaisiChauffeur)item).NombreInitial != null ? TemplateLot : TemplateAutreLot;
        }
    }
}
