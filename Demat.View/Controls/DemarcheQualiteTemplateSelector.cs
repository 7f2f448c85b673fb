using Demat.ViewModel.Objects;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    /// <summary>
    /// Choisit le modèle d'une démarche qualité : démarche du site, ou option « autre » à libellé libre.
    /// </summary>
    public class DemarcheQualiteTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TemplateSimpleDemarcheQualite { get; set; }

        public DataTemplate TemplateAutreDemarcheQualite { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // L'option « autre » n'est rattachée à aucune démarche qualité du site.
            return ((BonEnlevementDemarcheQualiteAffichee)item).IDSiteDemarcheQualite == 0 ? TemplateAutreDemarcheQualite : TemplateSimpleDemarcheQualite;
        }
    }
}
