/*
 * Pig type with a label, a movement type and a flag that says whether a weight is mandatory.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Type de porc.
    /// </summary>
    public interface ITypePorc : IBusinessObject
    {
        string Libelle { get; set; }
        TypeMouvementPorcs TypeMouvement { get; set; }
        bool PoidsObligatoire { get; set; }
    }
}
