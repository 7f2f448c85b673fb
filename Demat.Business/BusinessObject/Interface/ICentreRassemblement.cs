/*
 * Collection centre with a civility, name and postal address, identified locally and by a BDPorc
 * string id through IBdPorcObject.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Centre de rassemblement.
    /// </summary>
    public interface ICentreRassemblement : IBusinessObject, IBdPorcObject
    {
        string Civilite { get; set; }
        string Nom { get; set; }
        string Adresse { get; set; }
        string CodePostal { get; set; }
        string Commune { get; set; }
    }
}
