using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Paramétrage reçu du serveur (code et données).
    /// </summary>
    public interface IParametrage : IBusinessObject
    {
        string Code { get; set; }
        string Donnees { get; set; }
    }
}
