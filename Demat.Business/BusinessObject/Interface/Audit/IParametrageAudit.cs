using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface.Audit
{
    /// <summary>
    /// Paramètre d'un audit (clé, valeur).
    /// </summary>
    public interface IParametrageAudit : IBusinessObject
    {
        int AuditId { get; set; }
        string Cle { get; set; }
        string Valeur { get; set; }
    }
}
