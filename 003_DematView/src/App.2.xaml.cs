using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Demat.ViewModel;
using Demat.Business;
using Demat.Common.Enums;
using Valderel.Core.Forms.DependencyServices.InterfaceDependency;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;
using Valderel.Core.Forms;
using Demat.View.Services;
using Demat.Common.DomainOjects;

namespace Demat.View
{
    public partial class App : ValderelApplication
    {

        async void Initialize()
        {
            this.InitializeComponent();

            InitAppCenter();
            
            // Default data must be in place before the start page is chosen, since the pages built
            // next read it.
            await DefaultData.CheckDefaultDataAsync();

            // si un identifiant est enregister on affiche le Xamarin form principal. 
            if (!string.IsNullOrEmpty(Parametre.Identifiant))
            {
                // The main menu is wrapped in a NavigationPage so it can push further pages; the
                // login page is not wrapped.
                MainPage = new NavigationPage(new MenuPrincipalPage());                                                                             
            }
            else
            {
                // si pas d'identifiant enregistré on affiche la page de connexion. 
                MainPage = new LoginPage();                                      
            }
        }

        protected override void OnStart()
        {
            // List of things which should be done during start
        }

        /// <summary>
        /// async void: the platform does not wait for this export, so it may not finish before the
        /// process is suspended.
        /// </summary>
        protected override async void OnSleep()
        {
            // List of things which should be done if user tries to quit the application
            await ExportService.ExportBonEnlevementEnCoursAsync();
        }

        protected override void OnResume()
        {
            // List of things which should be done if app goes from background to the foreground
        }

        #region Resources

        /// <summary>
        /// Initialise les ressources de l'application : couleurs, styles, modèles et convertisseurs.
        /// </summary>
        private void InitializeComponent()
        {
            ResourceDictionary resources = new ResourceDictionary();
            this.Resources = resources;

            // Couleurs
            resources.Add("DematMenuElement", Color.FromHex("#404040"));
            resources.Add("DematPink", Color.FromHex("#F67373"));
            resources.Add("DematOrange", Color.FromHex("#FF9948"));
            resources.Add("DematRed", Color.FromHex("#FA2C2C"));
            resources.Add("DematBlue", Color.FromHex("#5592BA"));
            resources.Add("DematDarkBlue", Color.FromHex("#3D6E8E"));
            resources.Add("DematGreen", Color.FromHex("#8EC46A"));
            resources.Add("DematGray", Color.FromHex("#D0D0D0"));
            resources.Add("DematLightGray", Color.FromHex("#E5E4E4"));

            // Valeurs par plateforme
            OnPlatform<double> fontSizeGrid = new OnPlatform<double>();
            fontSizeGrid.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = 16d });
            fontSizeGrid.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = 14d });
            resources.Add("FontSizeGrid", fontSizeGrid);

            OnPlatform<Thickness> marginGrid = new OnPlatform<Thickness>();
            marginGrid.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = new Thickness(0, 3, 0, 0) });
            marginGrid.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = new Thickness(0, 2, 0, 0) });
            resources.Add("MarginGrid", marginGrid);

            // Styles
            resources.Add(new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black }
                }
            });

            resources.Add("BorderColor", Color.FromHex("#D8D8D8"));

            resources.Add("LableStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#666666") },
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label)) }
                }
            });

            resources.Add("FrameStyle", new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = Frame.HasShadowProperty, Value = false },
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0) },
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 5f },
                    new Setter { Property = Frame.BorderColorProperty, Value = resources["BorderColor"] }
                }
            });

            resources.Add("EntryStyle", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d },
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(5, 0, 0, 0) },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent }
                }
            });

            resources.Add(new Style(typeof(NavigationPage))
            {
                Setters =
                {
                    new Setter { Property = NavigationPage.BarBackgroundColorProperty, Value = resources["DematPink"] },
                    new Setter { Property = NavigationPage.BarTextColorProperty, Value = Color.White }
                }
            });

            resources.Add("DematTitlePageStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black }
                }
            });

            resources.Add("DematLabelFormPageStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = 14d },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black }
                }
            });

            resources.Add("DematEntryFormPageStyle", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = Entry.FontSizeProperty, Value = 14d },
                    new Setter { Property = Entry.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(0, 0, 0, 10) }
                }
            });

            resources.Add("DematLabelFormListPageStyle", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = Entry.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Entry.FontSizeProperty, Value = 14d },
                    new Setter { Property = Entry.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(0, 0, 0, 0) }
                }
            });

            resources.Add("DematLabelFormListPageStyle1", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = Entry.FontSizeProperty, Value = 14d },
                    new Setter { Property = Entry.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Entry.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(15, 0, 0, 0) }
                }
            });

            resources.Add("DematNavigationButtonStyle", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Button)) },
                    new Setter { Property = Button.TextColorProperty, Value = resources["DematBlue"] },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = Button.BorderWidthProperty, Value = 0d }
                }
            });

            resources.Add("DematTitleStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = 14d },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black }
                }
            });

            resources.Add("FollowButton", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["DematGreen"] },
                    new Setter { Property = Button.TextColorProperty, Value = Color.White },
                    new Setter { Property = Button.BorderRadiusProperty, Value = 20 },
                    new Setter { Property = Button.FontSizeProperty, Value = 8d }
                }
            });

            resources.Add("DematTitleHistoriqueStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Color.White }
                }
            });

            resources.Add("Separator", new Style(typeof(BoxView))
            {
                Setters =
                {
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(0, 5, 0, 0) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 2d },
                    new Setter { Property = BoxView.ColorProperty, Value = resources["DematPink"] }
                }
            });

            resources.Add("DematButtonStyle", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["DematBlue"] },
                    new Setter { Property = Button.TextColorProperty, Value = Color.White }
                }
            });

            resources.Add(new Style(typeof(Controls.HtmlFormattedLabel))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = new OnPlatform<string> { Android = "Roboto-Regular.ttf#Roboto-Regular" } }
                }
            });

            resources.Add(new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.FontFamilyProperty, Value = new OnPlatform<string> { Android = "MuseoSans_500.otf#MuseoSans-500" } }
                }
            });

            resources.Add("ValderelSimpleListViewHeader", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Color.White },
                    new Setter { Property = Label.FontFamilyProperty, Value = new OnPlatform<string> { Android = "MuseoSans_500.otf#MuseoSans-500" } }
                }
            });

            OnPlatform<string> robotoFont = new OnPlatform<string>();
            robotoFont.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "Roboto-Regular.ttf#Roboto-Regular" });
            robotoFont.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "Roboto-Regular" });
            resources.Add("RobotoFont", robotoFont);

            resources.Add("DematMessageErreurStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Red },
                    new Setter { Property = Label.FontFamilyProperty, Value = new OnPlatform<string> { Android = "MuseoSans_500.otf#MuseoSans-500" } }
                }
            });

            resources.Add("EntryMessageErreurStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = Color.Red },
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) },
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(5, 0, 0, 0) },
                    new Setter { Property = Label.FontFamilyProperty, Value = new OnPlatform<string> { Android = "MuseoSans_500.otf#MuseoSans-500" } }
                }
            });

            resources.Add("EntryBlueGrid", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = Entry.FontSizeProperty, Value = resources["FontSizeGrid"] },
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = resources["MarginGrid"] },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["DematBlue"] }
                }
            });

            resources.Add("PickerBlueGrid", new Style(typeof(Valderel.Core.Forms.Controls.ValderelPicker))
            {
                Setters =
                {
                    new Setter { Property = Valderel.Core.Forms.Controls.ValderelPicker.FontSizeProperty, Value = resources["FontSizeGrid"] },
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = resources["MarginGrid"] },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["DematBlue"] }
                }
            });

            resources.Add("WhiteHorizontalCenterLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Color.White },
                    new Setter { Property = Label.FontFamilyProperty, Value = new OnPlatform<string> { Android = "MuseoSans_500.otf#MuseoSans-500" } }
                }
            });

            // Modèles de données
            resources.Add("SiteSelectionElevageDataTemplate", new DataTemplate(LoadSiteSelectionElevageDataTemplate));
            resources.Add("SiteElevageDataTemplate", new DataTemplate(LoadSiteElevageDataTemplate));
            resources.Add("ResultParameterDataTemplate", new DataTemplate(LoadResultParameterDataTemplate));
            resources.Add("AuditDataTemplate", new DataTemplate(LoadAuditDataTemplate));
            resources.Add("AutreSiteDataTemplate", new DataTemplate(LoadAutreSiteDataTemplate));
            resources.Add("DetailBonEnlevementDataTemplate", new DataTemplate(LoadDetailBonEnlevementDataTemplate));

            resources.Add("True", true);
            resources.Add("False", false);
            resources.Add("ViewModelLocator", new ViewModelLocator());

            // Convertisseurs
            resources.Add("IntToBoolConverter", new Converters.IntToBoolConverter());
            resources.Add("PluralResourceConverter", new Converters.PluralResourceConverter());
            resources.Add("NullableBooleanNegationConverter", new Converters.NullableBooleanNegationConverter());
            resources.Add("NullableBooleanNegationWithFalseIfNullConverter", new Converters.NullableBooleanNegationConverter { ValueIfNull = false });
            resources.Add("NullableBooleanConverter", new Converters.NullableBooleanConverter());
            resources.Add("AutreDateSelectionneeConverter", new Converters.AutreDateSelectionneeConverter());
            resources.Add("StringToImageConverter", new Converters.StringToImageConverter());
            resources.Add("ICATextConverter", new Converters.ICATextConverter());
            resources.Add("EnteteToColorConverter", new Converters.EnteteToColorConverter());
            resources.Add("BooleanNegationConverter", new Valderel.Core.Forms.Converters.BooleanNegationConverter());
            resources.Add("GetByTypeAuditConverter", new Converters.GetByTypeAuditConverter());
            resources.Add("IsNullToBooleanConverter", new Valderel.Core.Forms.Converters.IsNullToBooleanConverter());
            resources.Add("IsNotNullToBooleanConverter", new Valderel.Core.Forms.Converters.IsNotNullToBooleanConverter());
            resources.Add("NotEmptyToBooleanConverter", new Valderel.Core.Forms.Converters.NotEmptyToBooleanConverter());
        }

        #endregion Resources
    }
}
