using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Valderel.Core.Forms;
using Demat.ViewModel;

namespace Demat.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPrincipalPage : ContentPage
    {
        public MenuPrincipalPage()
        {            
            InitializeComponent();
        }

        #region Event Handlers

        protected override bool OnBackButtonPressed()
        {
            // mise à rien du champ d'authentification
            Parametre VarParametreManagement = new Parametre();
            // The saved identifier is cleared first, so the next start opens the login page.
            VarParametreManagement.RazIdentifiant();

            // si on revient sur la page de connexion il n'y a plus aucun lien avec la page menu principale.
            MenuPrincipalVM.GoBackToLoginPage();

            // On envoi en base la methode d'effacement des tables par ICA
            DataBusiness.EffacementBaseParIca();
            // Returning true stops the system back action, which would otherwise leave the menu.
            return true;
        }
        #endregion Event Handlers
    }
}
