/*
 * Holds the bindable state shared by audit view models that send data: two progress flags, a
 * nullable sent flag, an auditor flag and the audit being handled. Each flag is written through
 * the base class's Set helper, while Audit is a plain auto-property.
 */
using Demat.Business.BusinessObject.Interface.Audit;

namespace Demat.ViewModel.ViewModels.Audit
{
    public class DematSendViewModelBase : DematViewModelBase
    {
        #region binding backing fields

        private bool _envoiEnCours;
        /// <summary>
        /// Nullable, so bindings can tell a third state apart from true and false.
        /// </summary>
        private bool? _envoye;
        private bool _isEnCours;
        private bool _isAuditeur;

        #endregion
        #region binding properties

        public bool EnvoiEnCours
        {
            get { return _envoiEnCours; }
            set { Set(ref _envoiEnCours, value); }
        }

        public bool? Envoye
        {
            get { return _envoye; }
            set { Set(ref _envoye, value); }
        }

        public bool IsEnCours
        {
            get { return _isEnCours; }
            set { Set(ref _isEnCours, value); }
        }

        public bool IsAuditeur
        {
            get { return _isAuditeur; }
            set { Set(ref _isAuditeur, value); }
        }

        public IAudit Audit { get; set; }
        #endregion

    }
}
