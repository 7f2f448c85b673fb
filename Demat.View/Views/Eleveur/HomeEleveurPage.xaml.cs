/*
 * Builds a page with no back arrow and a home toolbar button, both routed to the HomeCommand of
 * the view model in the binding context. The constructor flag is passed to that view model.
 */
using Demat.ViewModel.ViewModels.Eleveur;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Demat.View.Views.Eleveur
{
    [Navigation(NavigationType.NoHeader)]
    public partial class HomeEleveurPage : ValderelContentPage, ViewModel.IHomeEleveurView
	{
		/// <summary>
		/// Parameterless construction passes false for the flag.
		/// </summary>
		public HomeEleveurPage() : this(false)
		{
		}
		public HomeEleveurPage(bool majBonEnlevementForcee)
		{
			InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
			ToolbarItem btnMaison = new ToolbarItem { Icon = "home.png", Order = ToolbarItemOrder.Primary, Priority = 2 };
			this.ToolbarItems.Add(btnMaison);

			// If the binding context is not a HomeEleveurViewModel, the button gets no command and
			// the flag is ignored.
			var viewmodel = this.BindingContext as HomeEleveurViewModel;
			if (viewmodel != null)
			{
                btnMaison.Command = viewmodel.HomeCommand;
                viewmodel.MajBonEnlevementForcee = majBonEnlevementForcee;
            }
		}
        protected override bool OnBackButtonPressed()
        {
            var viewmodel = this.BindingContext as HomeEleveurViewModel;
            if (viewmodel != null)
            {
                viewmodel.HomeCommand.Execute(this);
            }
            // Returning true marks the back press as handled, so the page itself is not popped.
            return true;
        }
	}
}
