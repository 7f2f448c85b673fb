using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.View.Controls;
using Demat.View.Converters;
using Demat.ViewModel;
using Valderel.Core.Forms.Extensions;
using Valderel.Core.Forms.Navigation;
using Demat.Common;
using Demat.Business;
using Plugin.Connectivity;
using Microsoft.Azure.Mobile.Analytics;
using Microsoft.Azure.Mobile;
using Microsoft.Azure.Mobile.Crashes;

namespace Demat.View.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Navigation(NavigationType.Root)]
    public partial class HomePage : DematContentPage, IHomeView
    {
        /// <summary>
        /// Every tile's visibility and command bind by property name, so renaming a view model
        /// property silently breaks its tile.
        /// </summary>
        public HomePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the page in code; bindings resolve against the "Home" view model from
        /// ViewModelLocator, which must exist in Application resources before construction.
        /// </summary>
        private void InitializeComponent()
        {
            var robotoFont = new OnPlatform<string>
            {
                Platforms =
                {
                    new On { Platform = new List<string> { "Android" }, Value = "Roboto-Regular.ttf#Roboto-Regular" },
                    new On { Platform = new List<string> { "iOS" }, Value = "Roboto-Regular" }
                }
            };
            var lightFont = new OnPlatform<string>
            {
                Platforms =
                {
                    new On { Platform = new List<string> { "Android" }, Value = "Roboto-Light.ttf#Roboto-Light" },
                    new On { Platform = new List<string> { "iOS" }, Value = "Roboto-Light" }
                }
            };
            var boldFont = new OnPlatform<string>
            {
                Platforms =
                {
                    new On { Platform = new List<string> { "Android" }, Value = "Roboto-Bold.ttf#Roboto-Bold" },
                    new On { Platform = new List<string> { "iOS" }, Value = "Roboto-Bold" },
                    new On { Platform = new List<string> { "iOS" }, Value = "Roboto-Bold" }
                }
            };
            var blackFont = new OnPlatform<string>
            {
                Platforms =
                {
                    new On { Platform = new List<string> { "Android" }, Value = "Roboto-Black.ttf#Roboto-Black" },
                    new On { Platform = new List<string> { "iOS" }, Value = "Roboto-Black" }
                }
            };
            var fonts = new ResourceDictionary();
            fonts.Add("RobotoFont", robotoFont);
            fonts.Add("LightFont", lightFont);
            fonts.Add("BoldFont", boldFont);
            fonts.Add("BlackFont", blackFont);

            SetBinding(BindingContextProperty, new Binding("Home", source: Application.Current.Resources["ViewModelLocator"]));
            BackgroundColor = Color.FromHex("#FBFBFB");
            NavigationPage.SetHasNavigationBar(this, true);
            Padding = new Thickness(0);
            Title = (string)((IMarkupExtension)new TranslateExtension { Text = "NomApplication" }).ProvideValue(null);

            var titleAndroidTap = new TapGestureRecognizer();
            titleAndroidTap.Tapped += TapGestureRecognizer_OnTapped;
            var titleIosTap = new TapGestureRecognizer();
            titleIosTap.Tapped += TapGestureRecognizer_OnTapped;
            var titleView = new OnPlatform<Xamarin.Forms.View>()
            {
                Android = new Image() { Source = ImageSource.FromFile("PigConnect.png"), VerticalOptions = LayoutOptions.CenterAndExpand, HeightRequest = 50, HorizontalOptions = LayoutOptions.Start, GestureRecognizers = { titleAndroidTap } },
                iOS = new Image() { Source = ImageSource.FromFile("PigConnect.png"), VerticalOptions = LayoutOptions.CenterAndExpand, HeightRequest = 50, HorizontalOptions = LayoutOptions.Start, GestureRecognizers = { titleIosTap } }
            };
            NavigationPage.SetTitleView(this, titleView);

            Resources.Add(fonts);
            var gridCell = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 80d },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White }
                }
            };
            Resources.Add("gridCell", gridCell);
            var half = new Style(typeof(Frame))
            {
                BasedOn = gridCell,
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(25, 3, 25, 3) },
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(10, 5, 10, 5) },
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 13f },
                    new Setter { Property = Frame.HasShadowProperty, Value = true },
                    new Setter { Property = Xamarin.Forms.View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            };
            Resources.Add("half", half);

            var dematPink = (Color)Application.Current.Resources["DematPink"];
            var descriptionColor = Color.FromHex("#575757");

            // Update notice
            var messageLabel = new Label
            {
                FontSize = 15,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0, 0, 10, 0)
            };
            messageLabel.SetBinding(Label.TextProperty, new Binding("MessageInfo", BindingMode.TwoWay));

            var updateTap = new TapGestureRecognizer();
            updateTap.Tapped += OpenPlayStore;
            var updateFrame = new Frame
            {
                BackgroundColor = (Color)Application.Current.Resources["DematGreen"],
                Padding = new Thickness(10),
                CornerRadius = 5,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                MinimumWidthRequest = 100,
                GestureRecognizers = { updateTap },
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        new Image { Source = ImageSource.FromFile("synchro.png"), HeightRequest = 20, WidthRequest = 20 },
                        new Label
                        {
                            Text = "Mettre à jour",
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            FontAttributes = FontAttributes.Bold,
                            TextColor = Color.White,
                            HorizontalTextAlignment = TextAlignment.Center
                        }
                    }
                }
            };

            var messageFrame = new Frame
            {
                Padding = new Thickness(10),
                CornerRadius = 0,
                HasShadow = false,
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 0, 0, -5),
                MinimumHeightRequest = 80,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { messageLabel, updateFrame }
                }
            };
            messageFrame.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("MessageInfo"),
                Value = null,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            });
            messageFrame.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("MessageInfo"),
                Value = "",
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            });

            // User header
            libelle_nom = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)Application.Current.Resources["DematTitleStyle"],
                FontFamily = boldFont,
                Margin = new Thickness(0, 0, 0, -5),
                FontSize = 15
            };
            libelle_nom.SetBinding(Label.TextProperty, "Identifiant");

            libelle_desc = new Label
            {
                TextColor = descriptionColor,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = 13,
                FontFamily = robotoFont,
                Margin = new Thickness(0, 0, 0, 3),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            libelle_desc.SetBinding(Label.TextProperty, "Description");

            var caretImage = new Image
            {
                Source = ImageSource.FromFile("caret_down"),
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            caretImage.SetBinding(VisualElement.IsVisibleProperty, "IsPopupVisible");

            var userTap = new TapGestureRecognizer();
            userTap.Tapped += TapGestureRecognizer_OnTappedFrame;
            var userFrame = new Frame
            {
                BackgroundColor = Color.White,
                HasShadow = false,
                CornerRadius = 15,
                Margin = new Thickness(30, 10, 30, 10),
                GestureRecognizers = { userTap },
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                new Image { Source = ImageSource.FromFile("user_pink"), WidthRequest = 40 },
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Vertical,
                                    Children = { libelle_nom, libelle_desc }
                                },
                                new StackLayout
                                {
                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    Children = { caretImage }
                                }
                            }
                        }
                    }
                }
            };

            var headerLayout = new StackLayout
            {
                BackgroundColor = dematPink,
                Padding = new Thickness(10, 20, 10, 50),
                Children = { userFrame }
            };

            // Module tiles
            var elevageTap = new TapGestureRecognizer();
            elevageTap.SetBinding(TapGestureRecognizer.CommandProperty, "NavigationEleveurCommand");
            frame_mod_elevage = new Frame
            {
                Style = half,
                GestureRecognizers = { elevageTap },
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        new Image { Source = ImageSource.FromFile("pigBE_grey.png"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, WidthRequest = 35, HeightRequest = 35, Margin = new Thickness(4) },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            VerticalOptions = LayoutOptions.Center,
                            Children =
                            {
                                new Label
                                {
                                    TextColor = Color.Black,
                                    FontFamily = boldFont,
                                    FontSize = 15,
                                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "SaisieBE" }).ProvideValue(null),
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    Margin = new Thickness(0, 0, 0, 3),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start
                                },
                                new Label
                                {
                                    TextColor = descriptionColor,
                                    Text = "En tant qu'éleveur de porcs, saisir le bon d'enlèvement de porcs en sortie d'élevage",
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    FontSize = 13,
                                    FontFamily = robotoFont,
                                    Margin = new Thickness(0, -10, 0, 0),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start
                                }
                            }
                        }
                    }
                }
            };
            frame_mod_elevage.SetBinding(VisualElement.IsVisibleProperty, "IsModEleveurVisible");

            var daTap = new TapGestureRecognizer();
            daTap.SetBinding(TapGestureRecognizer.CommandProperty, "NavigationDaCommand");
            frame_mod_da = new Frame
            {
                Style = half,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                GestureRecognizers = { daTap },
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        new Image { Source = ImageSource.FromFile("document_edit.png"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, WidthRequest = 33, HeightRequest = 33, Margin = new Thickness(4) },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            VerticalOptions = LayoutOptions.Center,
                            Children =
                            {
                                new Label
                                {
                                    TextColor = Color.Black,
                                    FontFamily = boldFont,
                                    FontSize = 15,
                                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "DA" }).ProvideValue(null),
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    Margin = new Thickness(0, 0, 0, 3),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start
                                },
                                new Label
                                {
                                    TextColor = descriptionColor,
                                    Text = "Saisir ma déclaration d'activité, en lien avec les informations issues de BdPorc",
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    FontSize = 13,
                                    FontFamily = robotoFont,
                                    Margin = new Thickness(0, -10, 0, 0),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start
                                }
                            }
                        }
                    }
                }
            };
            frame_mod_da.SetBinding(VisualElement.IsVisibleProperty, "IsModDaVisible");

            var chauffeurTap = new TapGestureRecognizer();
            chauffeurTap.SetBinding(TapGestureRecognizer.CommandProperty, "NavigationChauffeurCommand");
            frame_mod_chauffeur = new Frame
            {
                Style = half,
                GestureRecognizers = { chauffeurTap },
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        new Image { Source = ImageSource.FromFile("camion_home.png"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, WidthRequest = 32, HeightRequest = 32, Margin = new Thickness(7) },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            VerticalOptions = LayoutOptions.Center,
                            Children =
                            {
                                new Label
                                {
                                    TextColor = Color.Black,
                                    FontFamily = boldFont,
                                    FontSize = 15,
                                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "SaisieTournée" }).ProvideValue(null),
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    Margin = new Thickness(0, 0, 0, 3),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start
                                },
                                new Label
                                {
                                    TextColor = descriptionColor,
                                    Text = "En tant que transporteur de porcs, saisir les informations concernant la tournée",
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    FontSize = 13,
                                    FontFamily = robotoFont,
                                    Margin = new Thickness(0, -10, 0, 0),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start
                                }
                            }
                        }
                    }
                }
            };
            frame_mod_chauffeur.SetBinding(VisualElement.IsVisibleProperty, "IsModChauffeurVisible");

            var biosecTap = new TapGestureRecognizer();
            biosecTap.SetBinding(TapGestureRecognizer.CommandProperty, "NavigationBiosecCommand");
            frame_mod_biosec = new Frame
            {
                Style = half,
                GestureRecognizers = { biosecTap },
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        new Image { Source = ImageSource.FromFile("ansp_notext.png"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, HeightRequest = 30, Margin = new Thickness(7) },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            VerticalOptions = LayoutOptions.Center,
                            Children =
                            {
                                new Label
                                {
                                    TextColor = Color.Black,
                                    FontFamily = boldFont,
                                    FontSize = 15,
                                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "AuditsBiosecurite" }).ProvideValue(null),
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    Margin = new Thickness(0, 0, 0, 3),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start
                                },
                                new Label
                                {
                                    TextColor = descriptionColor,
                                    Text = "Evaluer le niveau de biosécurité des élevages porcins français",
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    FontSize = 13,
                                    FontFamily = robotoFont,
                                    Margin = new Thickness(0, -10, 0, 0),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start
                                }
                            }
                        }
                    }
                }
            };
            frame_mod_biosec.SetBinding(VisualElement.IsVisibleProperty, "IsModBiosecVisible");

            var biosecLavTap = new TapGestureRecognizer();
            biosecLavTap.SetBinding(TapGestureRecognizer.CommandProperty, "NavigationBiosecLavCommand");
            frame_mod_biosec_lavag = new Frame
            {
                Style = half,
                GestureRecognizers = { biosecLavTap },
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        new Image { Source = ImageSource.FromFile("ansp_notext.png"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, HeightRequest = 30, Margin = new Thickness(7) },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            VerticalOptions = LayoutOptions.Center,
                            Children =
                            {
                                new Label
                                {
                                    TextColor = Color.Black,
                                    FontFamily = boldFont,
                                    FontSize = 15,
                                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "AuditsBiosecuriteLav" }).ProvideValue(null),
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    Margin = new Thickness(0, 0, 0, 3),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start
                                },
                                new Label
                                {
                                    TextColor = descriptionColor,
                                    Text = "Evaluer le niveau de biosécurité des aires de lavage des camions de transport d'animaux vivants",
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    FontSize = 13,
                                    FontFamily = robotoFont,
                                    Margin = new Thickness(0, -10, 0, 0),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start
                                }
                            }
                        }
                    }
                }
            };
            frame_mod_biosec_lavag.SetBinding(VisualElement.IsVisibleProperty, "IsModBiosecLavVisible");

            var lpfTap = new TapGestureRecognizer();
            lpfTap.SetBinding(TapGestureRecognizer.CommandProperty, "NavigationLPFCommand");
            frame_mod_lpf = new Frame
            {
                Style = half,
                GestureRecognizers = { lpfTap },
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        new Image { Source = ImageSource.FromFile("lpf.png"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, HeightRequest = 40 },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            VerticalOptions = LayoutOptions.Center,
                            Children =
                            {
                                new Label
                                {
                                    TextColor = Color.Black,
                                    FontFamily = boldFont,
                                    FontSize = 15,
                                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "LPF" }).ProvideValue(null),
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    Margin = new Thickness(0, 0, 0, 3),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start
                                },
                                new Label
                                {
                                    TextColor = descriptionColor,
                                    Text = "Evaluer les non-conformités liées à la démarche Le Porc Français",
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    FontSize = 13,
                                    FontFamily = robotoFont,
                                    Margin = new Thickness(0, -10, 0, 0),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start
                                }
                            }
                        }
                    }
                }
            };
            frame_mod_lpf.SetBinding(VisualElement.IsVisibleProperty, "IsModLpfVisible");

            layout = new StackLayout
            {
                Margin = new Thickness(0, -42, 0, 0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    frame_mod_elevage,
                    frame_mod_da,
                    frame_mod_chauffeur,
                    frame_mod_biosec,
                    frame_mod_biosec_lavag,
                    frame_mod_lpf
                }
            };

            var scrollView = new ScrollView
            {
                Padding = new Thickness(0),
                Margin = new Thickness(-5, 0, -5, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    Children = { headerLayout, layout }
                }
            };
            scrollView.SetBinding(VisualElement.IsVisibleProperty, "IsViewVisible");

            var busyIndicator = new ActivityIndicator
            {
                Color = dematPink,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsViewVisible", converter: new InvertBoolConverter()));
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsViewVisible", converter: new InvertBoolConverter()));

            PageContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { messageFrame, scrollView, busyIndicator }
            };
        }
    }
}
