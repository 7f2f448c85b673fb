/*
 * Slaughterhouse with a name and postal address, identified locally and by a BDPorc string id
 * through IBdPorcObject.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Abattoir.
    /// </summary>
    public interface IAbattoir : IBusinessObject, IBdPorcObject
    {
        string Nom { get; set; }
        string Adresse { get; set; }
        string CodePostal { get; set; }
        string Commune { get; set; }
    }
}
