using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Lieu d'étape choisi récemment par un utilisateur.
    /// </summary>
    public interface ILieuAfficheeHistorique : IBusinessObject
    {
        string IDBdPorc { get; set; }
        string IdUtilisateur { get; set; }
    }
}
