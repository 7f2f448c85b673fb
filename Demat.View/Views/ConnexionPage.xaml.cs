/*
 * Login screen that hides the navigation bar and swaps in a different logo on iOS. When it is the
 * only page on the navigation stack, it intercepts the back button to ask for confirmation before
 * closing the app. A tap on the forgotten-password element opens a web page outside the app.
 */
using System;
using Demat.ViewModel;
using Xamarin.Forms;
using Demat.View.Controls;
using Plugin.Connectivity;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Navigation;
using Valderel.Core.Forms.Properties;

namespace Demat.View.Views
{
    [Navigation(NavigationType.Current)]
    public partial class ConnexionPage : ValderelContentPage, IConnexionView
    {
        public ConnexionPage() : this(false)
        {
        }

        public ConnexionPage(bool premiereConnexion) : base()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it sets image_logo, which the XAML creates.
            Initialize(premiereConnexion);
        }

        private void Initialize(bool premiereConnexion)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            if (Device.RuntimePlatform == Device.iOS)
                image_logo.Source = "pigconnect_blue.png";
        }

        protected override bool OnBackButtonPressed() {
            // A count of one means going back would leave the app rather than pop a page.
            if (Navigation.NavigationStack.Count == 1)
            {
                // Returning true cancels the default back action at once, so the app closes only
                // if the user confirms with OK.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var response = await MessageService.Instance.AskQuestionAsync(QuestionType.OKCancel, FormsResources.ConfirmationFermeture, null);
                    if (response == QuestionResult.OK)
                    {
                        NavigationService.Instance.Close();
                    }
                });
                return true;
            }
            // Deeper in the stack, the default behaviour pops this page.
            return base.OnBackButtonPressed();
        }

        private async void OnTappedPasswordForgotten(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://www.portal.example/v4/connexion?action=forgetpassword"));
        }
    }
}
