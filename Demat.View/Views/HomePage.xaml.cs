/*
 * Serves as the root home page. It adds a logout toolbar item wired to the view model's disconnect
 * command and gives the five module tiles a shared tap flash. A hidden gesture of ten quick taps
 * on the logo opens a popup with three server radio buttons. Confirming that popup writes the
 * chosen address to WebServiceBaseResource.UrlServeur and stores "false" under RUNNING_IN_DEV_MODE
 * in the application properties. Other handlers open the app store page, confirm before closing,
 * and show a profile popup when the view model asks for it.
 */
#region

using System;
using System.Threading.Tasks;
using Demat.Business;
using Demat.View.Controls;
using Demat.View.Views.Audit;
using Valderel.Core.Forms;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Exceptions;
using Valderel.Core.Forms.Navigation;
using Xamarin.Forms;
using NavigationType = Valderel.Core.Forms.Navigation.NavigationType;
using Rg.Plugins.Popup.Extensions;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels;
using System.Linq;
using Valderel.Core.Forms.Properties;
using Demat.Business.WebService;
using Demat.View.Helpers;
using Rg.Plugins.Popup.Services;
using Valderel.Core.Navigation;
using Xamarin.Forms.Xaml;

#endregion

namespace Demat.View.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Navigation(NavigationType.Root)]
    public partial class HomePage : DematContentPage, IHomeView
    {
        /// <summary>
        /// Time of the previous logo tap in the current sequence; null means no sequence is
        /// running.
        /// </summary>
        DateTime? LastTap = null;
        /// <summary>
        /// Count of consecutive logo taps, each one within ToleranceInMs of the one before it. It
        /// is reset to 1 when a gap is too long and to 0 after the popup opens.
        /// </summary>
        byte NumberOfTaps;
        /// <summary>
        /// The popup opens on the tenth tap, because the branch in MenuLogo_Tapped fires when the
        /// count already equals 9.
        /// </summary>
        const int NumberOfTapsRequired = 10;
        const int ToleranceInMs = 1000; // Time between taps

        public HomePage()
        {
            InitializeComponent();

            var disconnectToolbarItem = new ToolbarItem { Icon = "logout.png", Order = ToolbarItemOrder.Secondary, Priority = 2 };
            this.ToolbarItems.Add(disconnectToolbarItem);

            // BindingContext is set by the XAML during InitializeComponent. If it is not a
            // HomeViewModel, the toolbar item has no command and the event is not subscribed.
            var viewModel = BindingContext as HomeViewModel;
            if (viewModel != null)
            {
                disconnectToolbarItem.Command = viewModel.DeconnecterCommand;
                viewModel.ConnexionReussieEvent += ViewModel_ConnexionReussieEvent;
            }

            //============================
            // TAP FRAME MODULE LOGIQUE
            //============================

            var normalTapGesture = new TapGestureRecognizer();
            // One recognizer is shared by all five tiles, so the sender is what identifies the
            // tapped frame.
            normalTapGesture.Tapped += (sender, e) =>
            {
                ((Frame)sender).BackgroundColor = Color.FromHex("#F3F3F3");
                // This call is not awaited, so the handler returns at once and the white colour
                // comes back about 300 ms later.
                AnimateFrame((Frame)sender);
            };

            frame_mod_elevage.GestureRecognizers.Add(normalTapGesture);
            frame_mod_biosec.GestureRecognizers.Add(normalTapGesture);
            frame_mod_chauffeur.GestureRecognizers.Add(normalTapGesture);
            frame_mod_da.GestureRecognizers.Add(normalTapGesture);
            frame_mod_lpf.GestureRecognizers.Add(normalTapGesture);
        }

        //Animation du lcik sur les frame tuiles
        private async Task AnimateFrame(Frame frame)
        {
            // The delay keeps the grey background visible long enough to read as a tap flash.
            await Task.Delay(300);
            frame.BackgroundColor = Color.White;
        }

        private void ViewModel_ConnexionReussieEvent(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Builds the server-choice popup content from a title, the radio group and a select
        /// button. The buttons are passed on separately so the click handler can hand them to
        /// MenuLogoTap_Tapped in the prod, preprod, dev order that its parameters expect.
        /// </summary>
        private void AddComment(ValderelRadioButtonGroup group, PopupView popup, ValderelRadioButton dev, ValderelRadioButton preprod, ValderelRadioButton prod)
        {
            var selectButton = new DematButton
            {
                Text = "Sélectionner",
                TextColor = Color.White,
                BackgroundColor = (Color)((Application)ValderelApplication.Current).Resources["DematGreen"]
            };

            StackLayout comment = new StackLayout
            {
                Margin = new Thickness(20),
                Padding = new Thickness(14),
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 300,
                VerticalOptions = LayoutOptions.Center,
                Children =
                    {
                        new Label{ Text = "Sélectionner un serveur", FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center },
                        new StackLayout{  Padding = new Thickness(15),

                            Children =
                        {
                            group,
                            selectButton
                        }}
                    }
            };

            // The checked radio button chooses the server that MenuLogoTap_Tapped switches to.
            selectButton.Clicked += (sender, e) =>
            {
                // This call is not awaited, so popping the popup and showing the alert run on
                // while the flag is written and the popup is removed.
                MenuLogoTap_Tapped(prod, preprod, dev);

                // Properties is a dictionary, and Add throws if the key already exists, hence the
                // check. Either way the stored value ends up as "false".
                if (!((Application)ValderelApplication.Current).Properties.ContainsKey("RUNNING_IN_DEV_MODE"))
                    ((Application)ValderelApplication.Current).Properties.Add("RUNNING_IN_DEV_MODE", "false");
                else
                    ((Application)ValderelApplication.Current).Properties["RUNNING_IN_DEV_MODE"] = "false";

                popup.RemovePage();

            };

            // The content must be set here, before MenuLogo_Tapped pushes the popup.
            popup.Content = comment;

        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This flag is set outside this page. When it is true, the tiles are restored to white
            // once and the flag is cleared, so later appearances skip this step.
            if (VMLocator.ResetAppVM._resetApp)
            {
                ChangerCouleurMenuAsync();
                VMLocator.ResetAppVM._resetApp = false;
            }
        }

        protected override async Task AnimeMenuAsync(Frame frame)
        {
            // Setting opacity to 0 before making the frame visible stops it from appearing at full
            // opacity for a frame. The 1 ms translation shifts it down 10 units almost at once,
            // then it fades in over 50 ms.
            frame.Opacity = 0;
            frame.IsVisible = true;
            await frame.TranslateTo(0, 10, 1);
            await frame.FadeTo(1, 50);
        }

        private async void ChangerCouleurMenuAsync()
        {
            // Restores any tile that was left grey by the tap flash.
            frame_mod_elevage.BackgroundColor = Color.White;
            frame_mod_biosec.BackgroundColor = Color.White;
            frame_mod_chauffeur.BackgroundColor = Color.White;
            frame_mod_da.BackgroundColor = Color.White;
            frame_mod_lpf.BackgroundColor = Color.White;
        }

        private async void MenuElevageFrame_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        private async void MenuExitFrame_Tapped(object sender, EventArgs args)
        {
            // The page closes only on a Yes answer; No leaves everything as it was.
            QuestionResult result = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo,
                                            FormsResources.ConfirmationFermeture);
            if (result == QuestionResult.Yes)
            {
                NavigationService.Instance.Close();
            }
        }

        private async void MenuLogoTap_Tapped(ValderelRadioButton prod, ValderelRadioButton preprod, ValderelRadioButton dev)
        {
            await PopupNavigation.Instance.PopAsync();

            // Production is the default, so if no button is checked the result is the same as
            // choosing Production.
            string url = "https://www.server.example/bdporcprod/";
            string serveur = "Production";

            // The buttons are checked in prod, preprod, dev order, so if more than one were
            // checked the first in that order wins.
            if (prod.Checked)
            {
                url = "https://www.server.example/bdporcprod/";
                serveur = "Production";
            }
            else if (preprod.Checked)
            {
                url = "https://www.server.example/bdporcpreprod_v4/";
                serveur = "Préproduction";
            }
            else if (dev.Checked)
            {
                url = "https://dev.server.example/WebService/";
                serveur = "Développement";
            }

            // The address is stored in a static property, so the choice outlives this popup and
            // this page.
            WebServiceBaseResource.UrlServeur = url;
            await ValderelApplication.Current.MainPage.DisplayAlert("Avertissement", "Passage sur le serveur de " + serveur, "Ok");
        }

        private async void RefreshDemat_Tapped(object sender, EventArgs e)
        {
            // Only Android and iOS open a store link; on any other platform the tap does nothing.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    Device.OpenUri(new Uri("market://details?id=com.example.demat"));
                    break;
                case Device.iOS:
                    Device.OpenUri(new Uri("itms-apps://itunes.apple.com/app/com.example.demat"));
                    break;
            }
        }

        //Admin parameter url
        private async void MenuLogo_Tapped(object sender, EventArgs e)
        {
            // If the previous tap was 1000 ms or more ago, this tap starts a new sequence at count
            // 1. For example, taps at 0, 400 and 800 ms give counts 1, 2 and 3, and a tap at 2000
            // ms resets the count to 1. The very first tap has LastTap null, so it falls through
            // to the last branch and the count goes from 0 to 1.
            if (LastTap != null && !((DateTime.Now - (DateTime)LastTap).TotalMilliseconds < ToleranceInMs))
            {
                NumberOfTaps = 1;
                LastTap = DateTime.Now;
            }
            else if (NumberOfTaps == NumberOfTapsRequired - 1)
            {
                // This branch is reached on the tenth tap of a sequence in which each tap came
                // within the tolerance of the previous one.
                string dev = "Développement";
                string preprod = "Préproduction";
                string prod = "Production";

                ValderelRadioButton boutonDev = new ValderelRadioButton { Text = dev, Checked = false };
                ValderelRadioButton boutonPreprod = new ValderelRadioButton { Text = preprod, Checked = false };
                ValderelRadioButton boutonProd = new ValderelRadioButton { Text = prod, Checked = false };

                // Pre-checks the button that matches the current address. Any other address
                // selects Production, which matches the default in MenuLogoTap_Tapped.
                if (WebServiceBaseResource.UrlServeur == "https://dev.server.example/WebService/")
                {
                    boutonDev.Checked = true;
                }
                else if (WebServiceBaseResource.UrlServeur == "https://www.server.example/bdporcpreprod_v4/")
                {
                    boutonPreprod.Checked = true;
                }
                else
                {
                    boutonProd.Checked = true;
                }

                PopupView popupPage = new PopupView();

                ValderelRadioButtonGroup groupeServeurs = new ValderelRadioButtonGroup
                {
                    Children =
                    {
                        boutonDev,
                        boutonPreprod,
                        boutonProd
                    }
                };

                // The content is built before the push, so the popup appears already filled.
                AddComment(groupeServeurs, popupPage, boutonDev, boutonPreprod, boutonProd);

                await PopupNavigation.Instance.PushAsync(popupPage);

                // Resetting after the push makes the next tap start a fresh sequence: with LastTap
                // null it takes the increment branch and goes from 0 to 1.
                NumberOfTaps = 0;
                LastTap = null;
            }
            else
            {
                NumberOfTaps += 1;
                LastTap = DateTime.Now;
            }
        }

        private async void Label_Tapped(object sender, EventArgs e)
        {
            // The profile popup opens only when the bound view model has IsPopupVisible set. It
            // receives the two commands and the view model, and uses the view model as its binding
            // context.
            HomeViewModel viewmodel = BindingContext as HomeViewModel;

            if (viewmodel != null)
            {
                if (viewmodel.IsPopupVisible)
                {

                    try
                    {

                        PopupProfilPage popupPage = new PopupProfilPage(viewmodel.SelectionnerSiteCommand, viewmodel.ValiderNouvelleConnexionCommand, viewmodel)
                        {
                            BindingContext = viewmodel

                        };

                        // Any exception thrown while building or pushing the popup is caught here,
                        // so this tap handler does not throw.
                        await this.Navigation.PushPopupAsync(popupPage);
                    }
                    catch (Exception ex)
                    {

                    }

                }
            }
        }
    }
}
