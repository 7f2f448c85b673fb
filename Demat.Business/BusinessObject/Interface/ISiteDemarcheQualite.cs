using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Démarche qualité d'un site de chargement.
    /// </summary>
    public interface ISiteDemarcheQualite : IBusinessObject
    {
        int IDSiteChargement { get; set; }
        string Code { get; set; }
        string Libelle { get; set; }
    }
}
