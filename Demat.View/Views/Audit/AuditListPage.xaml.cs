/*
 * Audit list page that hands its behavior to an AuditListViewModel bound as BindingContext,
 * initializing it on each appearance and sending back presses to its home command.
 */
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Audit;
using Valderel.Core.Navigation;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Demat.View.Views.Audit
{
    public partial class AuditListPage : Controls.DematContentPage, IAuditListView, IView
    {
        public AuditListPage()
        {
            InitializeComponent();
            PageContent.Margin = new Thickness(0, 0);
        }

        #region Navigation

        protected override bool OnBackButtonPressed()
        {
            (BindingContext as AuditListViewModel)?.AccueilCommand.Execute(this);
            // Returning true consumes the back press, so navigation is left to the command.
            return true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is AuditListViewModel viewModel)
                await viewModel.InitAsync();
        }

        #endregion

        #region IView

        /// <summary>
        /// Explicit IView member forwarding to the base page's EndEditAsync.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return EndEditAsync();
        }

        #endregion
    }
}
