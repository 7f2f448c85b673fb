/*
 * Lets the user edit two audit settings that are stored as integer flags on an IAudit.
 * OnViewOpened turns the flags into the IsEndSection and HideBackgroundRecap booleans the view
 * binds to. Save writes them back, stores the audit through the audit table service and returns to
 * the previous page. Audit must be set before the view opens, or reading its flags throws.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.Navigation;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Demat.ViewModel.ViewModels.Audit
{
    public class AuditParamViewModel : DematViewModelBase
    {
        private IAudit _audit;
        public IAudit Audit
        {
            get { return _audit; }
            set { Set(ref _audit, value); }
        }

        private bool _isEndSection;
        public bool IsEndSection
        {
            get { return _isEndSection; }
            set { Set(ref _isEndSection, value); }
        }

        private bool _hideBackgroundRecap;
        public bool HideBackgroundRecap
        {
            get { return _hideBackgroundRecap; }
            set { Set(ref _hideBackgroundRecap, value); }
        }

        public ICommand BackCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand StartCommand { get; set; }

        /// <summary>
        /// Back and Accueil both just go back a page. Save shows any exception as an error message
        /// instead of letting it escape the command.
        /// </summary>
        public AuditParamViewModel()
        {
            BackCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => { GoBackHome(); });
            AccueilCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => { GoBackHome(); });
            SaveCommand = new GalaSoft.MvvmLight.Command.RelayCommand(async () =>
            {
                try { await Save(); }
                catch (Exception e) { await MessageService.Instance.DisplayErrorMessageAsync(e.Message, Demat.ViewModel.Properties.Resources.Erreur); }
            });
            IsEndSection = false;
        }

        public async override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            // The flag is inverted here: any positive IsPlanActionByQuestion means action plans
            // per question, so IsEndSection is false, while zero or a negative value gives true.
            if (Audit.IsPlanActionByQuestion > 0)
            {
                IsEndSection = false;
            }
            else
            {
                IsEndSection = true;
            }
            if (Audit.HideBackgroundRecap > 0)
            {
                HideBackgroundRecap = true;
            }
            else
            {
                HideBackgroundRecap = false;
            }
        }

        private async Task Save()
        {
            // Only 0 or 1 is written back, so a stored 2 becomes 1 and a stored -1 becomes 0 after
            // saving.
            if (IsEndSection)
            {
                Audit.IsPlanActionByQuestion = 0;
            }
            else
            {
                Audit.IsPlanActionByQuestion = 1;
            }
            if (HideBackgroundRecap)
            {
                Audit.HideBackgroundRecap = 1;
            }
            else
            {
                Audit.HideBackgroundRecap = 0;
            }
            // If saving throws, the GoBack below is skipped, so the page stays open while
            // SaveCommand shows the error.
            await ((ITableService<IAudit>)BusinessServices.AuditService).SaveAsync(Audit);
            
            NavigationService.GoBack();
        }

        private async void GoBackHome()
        {
            NavigationService.GoBack();
        }
    }
}
