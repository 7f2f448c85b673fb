/*
 * Hands the given audit to the view model that the XAML sets as binding context, and swaps the
 * toolbar for one home icon bound to the view model's back command, which the hardware back button
 * also runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.View.Controls;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Audit;
using Valderel.Core.Navigation;

namespace Demat.View.Views.Audit
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AuditParamPage : DematContentPage, IAuditParamView, IView
	{


		public AuditParamPage(IAudit audit)
		{
			InitializeComponent();
			// Read after InitializeComponent, which sets the binding context; any other context
			// type leaves the audit unassigned.
			var viewModel = this.BindingContext as AuditParamViewModel;
			if (viewModel != null)
			{
				viewModel.Audit = audit;
			}

			this.ToolbarItems.Clear();

			var item2 = new ToolbarItem
			{
				Order = ToolbarItemOrder.Primary,
				Priority = 1,
				Icon = "home.png",
			};
			this.ToolbarItems.Add(item2);

            var backViewModel = this.BindingContext as AuditParamViewModel;
            if (backViewModel != null)
            {
                item2.Command = backViewModel.BackCommand;
            }

        }

        protected override bool OnBackButtonPressed()
		{
            (this.BindingContext as AuditParamViewModel)?.BackCommand.Execute(this);

            // Returning true stops the default back navigation, so only the back command
            // navigates.
            return true;
		}
    }
}
