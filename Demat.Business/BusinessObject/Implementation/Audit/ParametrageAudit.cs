/*
 * One key/value parameter attached to an audit through AuditId, with both parts kept as strings.
 * Nothing here prevents two rows with the same key for one audit.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation.Audit
{
    /// <summary>
    /// Paramètre d'un audit (table ParametrageAudit).
    /// </summary>
    public class ParametrageAudit : BusinessObjectBase, IParametrageAudit
    {
        private int _auditId;
        private string _cle;
        private string _valeur;

        public int AuditId
        {
            get { return _auditId; }
            set { Set(ref _auditId, value); }
        }

        public string Cle
        {
            get { return _cle; }
            set { Set(ref _cle, value); }
        }

        public string Valeur
        {
            get { return _valeur; }
            set { Set(ref _valeur, value); }
        }
    }
}
