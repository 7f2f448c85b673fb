/*
 * View model with a single visibility flag that only this class or derived classes can change.
 */
using Valderel.Core.Navigation;
using Valderel.Core.ViewModel;

namespace Demat.ViewModel.ViewModels
{
    public class NotificationViewModel : ValderelViewModelBase
    {
        #region Properties

        private bool _isViewVisible;

        public bool IsViewVisible
        {
            get => _isViewVisible;
            // The protected setter keeps bound views from writing the flag.
            protected set => Set(ref _isViewVisible, value);
        }

        #endregion

        #region Constructors

        public NotificationViewModel()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only forwards the opened view to the base class.
        /// </summary>
        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
        }

        #endregion
    }
}
