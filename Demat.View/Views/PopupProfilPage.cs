/*
 * A popup that first shows a tappable grid of sites and can slide over to a login form for adding
 * a connection, rebuilding its content in code inside the XAML-declared `main_sl` layout.
 * `OnAppearing` fills `main_sl` with the site grid. The "AJOUTER UN SITE" tile animates the grid
 * out and swaps in the login form. The form's "RETOUR" link animates back and rebuilds the grid.
 * Selecting a site or pressing "Se connecter" runs the matching command handed in by the caller
 * and closes every open popup through `ClosePopup`.
 */
using System;
using System.Windows.Input;
using Demat.ViewModel.ViewModels;
using Valderel.Core.Forms.Controls;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.View.Views;
using Rg.Plugins.Popup.Services;

namespace Demat.View.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupProfilPage : PopupPage
    {
        /// <summary>
        /// View model used as the explicit binding source for the login form's entries and error
        /// labels.
        /// </summary>
        readonly HomeViewModel _viewModel;
        /// <summary>
        /// Handed to the tile view as its `ItemTappedCommand`, so the caller decides what selecting
        /// a site does.
        /// </summary>
        ICommand SelectionnerSiteCommand;
        /// <summary>
        /// Attached to the login button, so the caller's command handles the actual connection.
        /// </summary>
        ICommand ValiderNouvelleConnexionCommand;
        /// <summary>
        /// `InitializeComponent` runs first so that XAML elements such as `main_sl` exist. No
        /// content is built here; `OnAppearing` builds it after the commands have been stored.
        /// </summary>
        public PopupProfilPage(ICommand selectionnerSiteCommand, ICommand validerNouvelleConnexionCommand, HomeViewModel viewModel)
        {
            InitializeComponent();

            _viewModel = viewModel;
            SelectionnerSiteCommand = selectionnerSiteCommand;
            ValiderNouvelleConnexionCommand = validerNouvelleConnexionCommand;
        }

        /// <summary>
        /// Raised by the tile view when a site is tapped. The selection itself is handled by
        /// `SelectionnerSiteCommand`; this handler only dismisses the popup.
        /// </summary>
        void DematTileView_ItemTapped(object sender, EventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Slide-out-then-slide-in transition from the site grid to the login form, started by the
        /// "AJOUTER UN SITE" tile.
        /// </summary>
        async void DematTileView_ItemTapped2(object sender, EventArgs e)
        {
            // Moves the current content left by its full width over 250 ms, taking it off screen
            // before it is cleared.
            await main_sl.TranslateTo(-main_sl.Width, 0, 250);

            main_sl.Children.Clear();
            var loginForm = CreateLoginForm();
            main_sl.Children.Add(loginForm);
            // Margin and padding are zeroed so the form's coloured background fills the whole
            // popup area.
            main_sl.VerticalOptions = LayoutOptions.FillAndExpand;
            main_sl.HorizontalOptions = LayoutOptions.FillAndExpand;
            main_sl.Margin = 0;
            main_sl.Padding = 0;

            // A zero-length translation jumps instantly. With a width of 360 the layout sits at
            // -360, jumps to 720 and then animates to 0, so the form enters from the right.
            await main_sl.TranslateTo(main_sl.Width * 2, 0, 0);
            await main_sl.TranslateTo(0, 0, 250);
            // Ensures the resting offset is exactly zero once the animation ends.
            main_sl.TranslationX = 0;
        }

        /// <summary>
        /// Builds the login form as a tree of views inside a scroll view. Both entries write
        /// two-way into `_viewModel`, and the error labels read back from it.
        /// </summary>
        private Xamarin.Forms.View CreateLoginForm()
        {
            StackLayout form = new StackLayout
            {
                Padding = 0,
                BackgroundColor = Color.FromHex("#86CCD4"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin =0
            };

            var scroll = new ScrollView() { VerticalOptions = LayoutOptions.CenterAndExpand };

            var container = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand, Padding = new Thickness(20, 0, 20, 0) };

            var retour = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Frame()
                    {
                         Padding=10,
                         BackgroundColor = Color.Transparent,
                         Content=new StackLayout
                         {
                             Orientation = StackOrientation.Horizontal,
                             Children=
                             {
                                 new Image
                                 {
                                     Source ="chevron_left",
                                     HeightRequest=20,
                                     Margin=0
                                 },new Label
                                 {
                                     Text = "RETOUR",
                                     TextColor = Color.White,
                                     FontFamily= "RobotoFont",
                                     FontAttributes= FontAttributes.Bold
                                 }
                             }
                         },
                         GestureRecognizers= {new TapGestureRecognizer
                         {
                             // The tap command forwards to `RetourButton_Clicked` with this page
                             // as sender, which returns to the site grid.
                             Command= new Command(()=>RetourButton_Clicked(this,EventArgs.Empty))
                         }}
                    }

                }
            };

            var logo = new Image
            {
                Source = "PigConnect_blue2.png",
                HeightRequest = 70,
                Margin = new Thickness(0, 0, 0, 0)
            };

            // The identifier entry is limited to 5 characters. Its text is bound two-way to
            // `IDM.ValeurSaisie` so the view model receives each keystroke.
            var identifiantFrame = new Frame
            {
                CornerRadius = 10,
                HasShadow = false,
                Padding = new Thickness(10, 3, 10, 3),
                Margin = new Thickness(0, 5, 0, 10),
                Content = new Entry
                {
                    Placeholder = "Identifiant (Indicatif de marquage)",
                    MaxLength = 5,
                    FontFamily= "RobotoFont",
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)),
                    Style = (Style)Application.Current.Resources["EntryStyle"]
                }.Bind(Entry.TextProperty, "IDM.ValeurSaisie",source:_viewModel,mode:BindingMode.TwoWay)
            };

            var identifiantValidatorlbl = new Label
            {
                Style = (Style)Application.Current.Resources["EntryMessageErreurStyle"],
                IsVisible = false
            };
            // Shows `IDM.MessageErreur`, visible only while `IDM.ValeurInvalide` is true. The
            // initial `IsVisible = false` is replaced by the binding's value.
            var identifiantMessageErreurlbl = new Label
            {
                Style = (Style)Application.Current.Resources["EntryMessageErreurStyle"],
                IsVisible = false
            }.Bind(Label.TextProperty, "IDM.MessageErreur",source:_viewModel,mode:BindingMode.Default)
            .Bind(VisualElement.IsVisibleProperty, "IDM.ValeurInvalide",source:_viewModel,mode:BindingMode.Default);

            var motDePasseframe = new Frame
            {
                CornerRadius = 10,
                HasShadow = false,
                Padding = new Thickness(10, 3, 5, 3),
                Margin = new Thickness(0, 0, 0, 10),
                Content = new Entry
                {
                    Style = (Style)Application.Current.Resources["EntryStyle"],
                    Placeholder = "Mot de passe",
                    IsPassword = true,
                    FontFamily = "RobotoFont",
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)),
                }.Bind(Entry.TextProperty, "MotPasse.ValeurSaisie",source:_viewModel,mode:BindingMode.TwoWay),
            };

            // Same pattern as the identifier error label, driven by the `MotPasse` properties.
            var motDePasseMessageErreurlbl = new Label
            {
                Style = (Style)Application.Current.Resources["EntryMessageErreurStyle"],
                IsVisible = false
            }.Bind(Label.TextProperty, "MotPasse.MessageErreur",source:_viewModel,mode:BindingMode.Default)
             .Bind(VisualElement.IsVisibleProperty, "MotPasse.ValeurInvalide", source: _viewModel, mode: BindingMode.Default);

            // Global error text with no visibility binding. It stays in the layout and simply
            // shows nothing while `MessageErreurGlobale` is empty.
            var erreurlbl = new Label
            {
                Style = (Style)Application.Current.Resources["EntryMessageErreurStyle"],
                HorizontalTextAlignment = TextAlignment.Center,
            }.Bind(Label.TextProperty, "MessageErreurGlobale",source:_viewModel,mode:BindingMode.Default);

            var loginButton = new Button
            {
                Text = "Se connecter",
                Style = (Style)Application.Current.Resources["DematButtonStyle"],
                BackgroundColor = Color.FromHex("#4CAF50"),
                FontFamily = "RobotoFont",
                CornerRadius=10,
            }.Invoke(b =>
        {
            // Tapping the button both closes all popups and runs
            // `ValiderNouvelleConnexionCommand`, so the login is handled by the caller rather than
            // by this page.
            b.Clicked += delegate
            {
                ClosePopup();
            };
            b.Command = ValiderNouvelleConnexionCommand;
        });

            var annuler = new Label
            {
                Style = (Style)Application.Current.Resources["EntryMessageErreurStyle"],
                TextColor = Color.White,
                VerticalOptions =LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            // Insertion order sets the vertical order on screen: back link, logo, identifier, its
            // messages, password, its message, global error, button, bottom label.
            scroll.Content = container;
            container.Children.Add(retour);
            container.Children.Add(logo);
            container.Children.Add(identifiantFrame);
            container.Children.Add(identifiantValidatorlbl);
            container.Children.Add(identifiantMessageErreurlbl);
            container.Children.Add(motDePasseframe);
            container.Children.Add(motDePasseMessageErreurlbl);
            container.Children.Add(erreurlbl);
            container.Children.Add(loginButton);
            container.Children.Add(annuler);
            form.Children.Add(scroll);
            return form;
        }

        /// <summary>
        /// Builds the site grid plus the "AJOUTER UN SITE" tile. It returns null if anything in the
        /// construction throws.
        /// </summary>
        StackLayout CreateDematTileView()
        {
            try
            {
                // This local `main_sl` hides the field of the same name. It is the inner stack
                // that is returned and then inserted into the field's layout by the callers.
                var main_sl = new StackLayout() { Margin=15};


                // No explicit source is given, so `SitesAffiches` resolves against the binding
                // context the control inherits once it is placed in the page.
                var dematTileView = new Demat.View.Controls.DematTileView
                {
                    ItemTemplate = (DataTemplate)Application.Current.Resources["SiteSelectionElevageDataTemplate"],
                }.Bind(ValderelTileView.ItemsSourceProperty, "SitesAffiches");
                dematTileView.ItemTappedCommand = SelectionnerSiteCommand;
                // Both the command and the event fire on a tap: the command selects the site and
                // the event closes the popup.
                dematTileView.ItemTapped += DematTileView_ItemTapped;
                main_sl.Children.Add(dematTileView);
                main_sl.BackgroundColor = Color.FromHex("#FFFFFF");
                var container = new Frame() { BackgroundColor = Color.White,BorderColor = Color.FromHex("#E2E2E2"), Padding = 10, Margin = 5, HasShadow = false, CornerRadius = 10, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, 
                    
                    
                    Content = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Image { Source = "ajouter_black.png",WidthRequest=16,HeightRequest=16, VerticalOptions = LayoutOptions.Center },
                            new Label {Text = "AJOUTER UN SITE", HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold, FontSize = 13 }
                        }
                    }
                };
                main_sl.Children.Add(container);
                // Tapping the add tile starts the transition to the login form.
                container.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() => { DematTileView_ItemTapped2(this, EventArgs.Empty); })
                });

                return main_sl;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Entry point for the form's back link. The returned task of `RetourPremierePage` is not
        /// awaited.
        /// </summary>
        public async void RetourButton_Clicked(object sender, EventArgs e)
        {
            this.RetourPremierePage();

        }
        /// <summary>
        /// Reverses the login transition: slides the content right by its width, replaces it with a
        /// freshly built site grid, then restores the offset.
        /// </summary>
        public async void RetourPremierePage()
        {
            await main_sl.TranslateTo(main_sl.Width, 0, 250);

            main_sl.Children.Clear();

            var loginForm = CreateDematTileView();
            main_sl.Children.Add(loginForm);


            await main_sl.TranslateTo(main_sl.Width, 0, 250);
            // Resetting `TranslationX` to 0 puts the rebuilt grid back in its normal position.
            main_sl.TranslationX = 0;
        }
        /// <summary>
        /// Rebuilding on every appearance means the popup always opens on the site grid, even if it
        /// was last left showing the login form.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            main_sl.Children.Clear();
            main_sl.Children.Add(CreateDematTileView());
        }


        /// <summary>
        /// Pops every popup on the navigation stack, not only this one. Any exception from popping
        /// is swallowed, so nothing propagates out of this `async void` into the tap handlers that
        /// call it.
        /// </summary>
        async void ClosePopup()
        {
            try
            {
                await PopupNavigation.Instance.PopAllAsync();
            }
            catch
            {
            }
        }
    }
}
