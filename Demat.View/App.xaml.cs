/*
 * Sets up the application object. The constructor builds the app-wide resource dictionary in code,
 * runs business initialization and fixes the resource culture. It then maps each view interface to
 * its page for the navigation service and opens the home page or the login page, depending on
 * whether an identifier is stored. Resources come first because both start pages read DematPink
 * from Current.Resources. Data templates kept in resources call loader methods each time a list
 * cell is made, building address cards, a selectable address block, audit progress cards and
 * loading summaries. OnStart starts analytics and crash reporting.
 */
using Demat.Business.BusinessService;
using Demat.View.Views;
using Valderel.Core.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.Azure.Mobile;
using Demat.View.Properties;
using Demat.ViewModel;
using Demat.Business;
using Microsoft.Azure.Mobile.Analytics;
using Microsoft.Azure.Mobile.Crashes;
using Valderel.Core.Navigation;
using Demat.View.Views.Audit;
using Demat.View.Views.Eleveur;
using Demat.View.Views.Transporteur.Chargement;
using Demat.View.Views.Transporteur.Commun;
using Demat.View.Views.Transporteur.Dechargement;
using Demat.View.Views.BEEP;
using System.Collections.Generic;
using Demat.View.Controls;
using Demat.View.Converters;
using ProgressRingControl.Forms.Plugin;

namespace Demat.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : ValderelApplication
    {
        /// <summary>
        /// Resource lookups go through AppResources.ResourceManager, so the base class gets it
        /// before anything else reads a localized string.
        /// </summary>
        public App() : base(AppResources.ResourceManager)
        {
            // Loads the XAML-declared resources. InitialiserRessources then merges whatever
            // this.Resources holds at that moment, so this call must come first.
            InitializeComponent();
            // Must run before MainPage is assigned, because both start pages cast
            // Current.Resources["DematPink"] and the lookup would fail without it.
            InitialiserRessources();

            

            // Runs before the settings read below, since the signed-in check relies on
            // BusinessServices.SettingsService.
            Initialization.Execute();
            // Generated resource accessors use the culture set here, so it has to be assigned
            // before any page is built and reads its strings.
            AppResources.Culture = Culture;

            // Each view interface must be mapped to its page before navigation is asked for it; an
            // interface left unmapped has no page to open.
            INavigationService navigationService = NavigationService.Instance;
            // ConnexionPage is registered here for navigation requests and is also constructed
            // directly as the login start page below; the two paths are independent.
            navigationService.RegisterViewType(typeof(IConnexionView), typeof(ConnexionPage));
            navigationService.RegisterViewType(typeof(IHomeView), typeof(HomePage));
            navigationService.RegisterViewType(typeof(INotificationView), typeof(NotificationPage));
            navigationService.RegisterViewType(typeof(IHomeEleveurView), typeof(HomeEleveurPage));
            navigationService.RegisterViewType(typeof(IAjoutSiteView), typeof(AjoutSitePage));
            navigationService.RegisterViewType(typeof(IParametrageSiteView), typeof(ParametrageSitePage));
            navigationService.RegisterViewType(typeof(IHomeSiteView), typeof(HomeSitePage));
            navigationService.RegisterViewType(typeof(IDetailBonView), typeof(DetailBonPage));
            navigationService.RegisterViewType(typeof(IChoixModeSaisieView), typeof(ChoixModeSaisiePage));
            navigationService.RegisterViewType(typeof(ISiteProprietaireView), typeof(SiteProprietairePage));
            navigationService.RegisterViewType(typeof(ISiteDechargementView), typeof(SiteDechargementPage));
            navigationService.RegisterViewType(typeof(IInformationsDechargementView), typeof(InformationsDechargementPage));
            navigationService.RegisterViewType(typeof(ICertificatTracesView), typeof(CertificatTracesPage));
            navigationService.RegisterViewType(typeof(IAbattoirView), typeof(AbattoirPage));
            navigationService.RegisterViewType(typeof(IGroupementView), typeof(GroupementPage));
            navigationService.RegisterViewType(typeof(IUsagerAbatteurView), typeof(UsagerAbatteurPage));
            navigationService.RegisterViewType(typeof(INombreAnimauxView), typeof(NombreAnimauxPage));
            navigationService.RegisterViewType(typeof(IICAView), typeof(ICAPage));
            navigationService.RegisterViewType(typeof(IDemarcheQualiteView), typeof(DemarcheQualitePage));
            navigationService.RegisterViewType(typeof(IContremarqueView), typeof(ContremarquePage));
            navigationService.RegisterViewType(typeof(IInfoQualiteView), typeof(InfoQualitePage));
            navigationService.RegisterViewType(typeof(ICommentaireLotView), typeof(CommentaireLotPage));
            navigationService.RegisterViewType(typeof(ITransportView), typeof(TransportPage));
            navigationService.RegisterViewType(typeof(IRecapitulatifView), typeof(RecapitulatifPage));
            navigationService.RegisterViewType(typeof(IConfirmationEnvoiView), typeof(ConfirmationEnvoiPage));


            // Driver screens: home, menu and profile.
            navigationService.RegisterViewType(typeof(IHomeChauffeurView), typeof(HomeChauffeurPage));
            navigationService.RegisterViewType(typeof(IMenuPrincipalChauffeurView), typeof(MenuPrincipalChauffeurPage));
            navigationService.RegisterViewType(typeof(IGestionProfilChauffeurView), typeof(GestionProfilChauffeurPage));

            // Stop-location screen for a round.
            navigationService.RegisterViewType(typeof(ILieuEtapeView), typeof(LieuEtapePage));

            // The interfaces ending in ParChauffeur get their own pages, separate from the
            // Groupement and InformationsDechargement pages registered earlier.
            navigationService.RegisterViewType(typeof(IGroupementParChauffeurView), typeof(GroupementParChauffeurPage));
            navigationService.RegisterViewType(typeof(IInformationsDechargementParChauffeurView), typeof(InformationsDechargementParChauffeurPage));
            navigationService.RegisterViewType(typeof(IOperateurTransportView), typeof(OperateurTransportPage));
            navigationService.RegisterViewType(typeof(IAnimauxChargementView), typeof(AnimauxChargementPage));

            // Loading details; the unloading screens follow.
            navigationService.RegisterViewType(typeof(IDetailChargementView), typeof(DetailChargementPage));

            // Unloading screens: animals unloaded, unloading details and animals that died in
            // transport.
            navigationService.RegisterViewType(typeof(IAnimauxDechargementView), typeof(AnimauxDechargementPage));
            navigationService.RegisterViewType(typeof(IDetailDechargementView), typeof(DetailDechargementPage));
            navigationService.RegisterViewType(typeof(IAnimauxMortsTransportView), typeof(AnimauxMortsTransportPage));

            // Round review and validation, plus the send confirmation for a step.
            navigationService.RegisterViewType(typeof(IConsultationValidationTourneeView), typeof(ConsultationValidationTourneePage));
            navigationService.RegisterViewType(typeof(IConsultationTourneesView), typeof(ConsultationTourneesPage));
            navigationService.RegisterViewType(typeof(IConfirmationEnvoiEtapeView), typeof(ConfirmationEnvoiEtapePage));
            navigationService.RegisterViewType(typeof(ICertificatTracesChauffeurView), typeof(CertificatTracesChauffeurPage));
            navigationService.RegisterViewType(typeof(IConfirmationValidationTourneeView), typeof(ConfirmationValidationTourneePage));

            // Auditor screens, from auditor login to question lists.
            navigationService.RegisterViewType(typeof(IConnexionAuditeurView), typeof(ConnexionAuditeurPage));
            navigationService.RegisterViewType(typeof(IAuditParamView), typeof(AuditParamPage));
            navigationService.RegisterViewType(typeof(IAuditListView), typeof(AuditListPage));
            navigationService.RegisterViewType(typeof(IFeuilleEngagementView), typeof(FeuilleEngagementPage));
            navigationService.RegisterViewType(typeof(IAuditDetailView), typeof(AuditDetailPage));
            navigationService.RegisterViewType(typeof(IAuditEditionView), typeof(AuditEditionPage));
            navigationService.RegisterViewType(typeof(IQuestionView), typeof(QuestionPage));
            navigationService.RegisterViewType(typeof(IListeFamilleView), typeof(ListeFamillePage));


            // BEEP home and the web-app page.
            navigationService.RegisterViewType(typeof(IBeepHomeView), typeof(BeepHomePage));
            navigationService.RegisterViewType(typeof(IPwaView), typeof(PwaPage));

            // The root page of your application


            if (!string.IsNullOrEmpty(BusinessServices.SettingsService.Identifiant))
            {


                // A stored Identifiant counts as signed in, so the home page opens straight away
                // and no login is asked for. Any non-empty value passes; it is not checked here.
                MainPage = new Xamarin.Forms.NavigationPage(new HomePage())
                {
                    BarBackgroundColor = (Color)Current.Resources["DematPink"],
                    BarTextColor = Color.White
                };


            }
            else
            {

                // With no stored Identifiant (null or empty), the login page opens with true
                // passed to its constructor.
                MainPage = new Xamarin.Forms.NavigationPage(new ConnexionPage(true))
                {
                    BarBackgroundColor = (Color)Current.Resources["DematPink"],
                    BarTextColor = Color.White
                };

            }





        }

        /// <summary>
        /// Analytics and crash reporting start here, not in the constructor, so the first page is
        /// already set up. Each platform's key is one "platform=secret;" segment in the string.
        /// </summary>
        protected override void OnStart()
        {
            // Handle when your app starts


            MobileCenter.Start("android={Your Android App secret here};" +
                  "uwp={Your UWP App secret here};" +
                  "ios={Your iOS App secret here};",
                  typeof(Analytics), typeof(Crashes));


        }

        /// <summary>
        /// Left empty, so this handler saves and stops nothing when the app goes to the background.
        /// </summary>
        protected override void OnSleep()
        {
            // Handle when your app sleeps

        }

        /// <summary>
        /// Left empty, so returning to the foreground reloads nothing from this handler.
        /// </summary>
        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    

        #region Resources

        /// <summary>
        /// Initialise les ressources de l'application : couleurs, styles, modèles et convertisseurs.
        /// </summary>
        private void InitialiserRessources()
        {
            // A fresh dictionary becomes the primary one. Keys added below are found here first,
            // and keys that exist only in App.xaml are still reached through the merged
            // dictionary.
            ResourceDictionary resources = new ResourceDictionary();
            // Le dictionnaire de App.xaml reste consultable, derrière celui-ci.
            resources.MergedDictionaries.Add(this.Resources);
            // Assigned before the Add calls, so Current.Resources already sees every key as soon
            // as it is added.
            this.Resources = resources;

            // Couleurs
            resources.Add("DematMenuElement", Color.FromHex("#404040"));
            // DematPink is read by the navigation bar style, the Separator style, the selection
            // triggers of the address and loading templates, and the start pages built in the
            // constructor.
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
            // The OnPlatform value is chosen for the running platform: 16 on iOS and 14 on
            // Android. Other platforms get the OnPlatform default.
            fontSizeGrid.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = 16d });
            fontSizeGrid.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = 14d });
            resources.Add("FontSizeGrid", fontSizeGrid);

            OnPlatform<Thickness> marginGrid = new OnPlatform<Thickness>();
            // The top margin is 3 on iOS and 2 on Android. The other sides stay 0.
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

            // Must be added before FrameStyle, whose setter reads resources["BorderColor"] once,
            // when the style is built.
            resources.Add("BorderColor", Color.FromHex("#D8D8D8"));

            // Device.GetNamedSize is evaluated once, here, so the Large size is fixed for the life
            // of the style.
            resources.Add("LableStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#666666") },
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label)) }
                }
            });

            // Frames using this style have square padding of 0, corners of radius 5 and no shadow,
            // with the light border colour added above.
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

            // Gives entries a fixed height of 40, a 5-unit left margin and a transparent
            // background.
            resources.Add("EntryStyle", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d },
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(5, 0, 0, 0) },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent }
                }
            });

            // Added without a key, this style applies to every NavigationPage that sets no
            // explicit style, giving pink bars with white text.
            resources.Add(new Style(typeof(NavigationPage))
            {
                Setters =
                {
                    new Setter { Property = NavigationPage.BarBackgroundColorProperty, Value = resources["DematPink"] },
                    new Setter { Property = NavigationPage.BarTextColorProperty, Value = Color.White }
                }
            });

            // A bold, centred, medium-size black label for page titles.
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

            // Form labels are bold black 14-point text, centred vertically and aligned to the
            // start.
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

            // Targets Entry rather than Label, so it can only be applied to Entry controls.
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

            // Identical to DematLabelFormListPageStyle except for a left margin of 15 instead of
            // 0.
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

            // DematBlue is already in the dictionary here, so the lookup succeeds and the text
            // colour is copied into the setter.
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

            // A green pill-shaped button: a border radius of 20 with white text at size 8.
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

            // Draws a 2-unit-high pink line with 5 units of space above it.
            resources.Add("Separator", new Style(typeof(BoxView))
            {
                Setters =
                {
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(0, 5, 0, 0) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 2d },
                    new Setter { Property = BoxView.ColorProperty, Value = resources["DematPink"] }
                }
            });

            // Blue background with white text; the background is read from DematBlue added
            // earlier.
            resources.Add("DematButtonStyle", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["DematBlue"] },
                    new Setter { Property = Button.TextColorProperty, Value = Color.White }
                }
            });

            // An implicit style for HtmlFormattedLabel. The font is set only on Android, in
            // "file#family" form, and other platforms get the OnPlatform default.
            resources.Add(new Style(typeof(Controls.HtmlFormattedLabel))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = new OnPlatform<string> { Android = "Roboto-Regular.ttf#Roboto-Regular" } }
                }
            });

            // Applies to every Button without an explicit Style. A button given a keyed style such
            // as DematButtonStyle does not combine it with this one.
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

            // Android needs the font file plus family name after the '#', while iOS takes the
            // family name alone.
            OnPlatform<string> robotoFont = new OnPlatform<string>();
            robotoFont.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "Roboto-Regular.ttf#Roboto-Regular" });
            robotoFont.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "Roboto-Regular" });
            resources.Add("RobotoFont", robotoFont);

            // Centred red text in the MuseoSans font on Android, for error messages.
            resources.Add("DematMessageErreurStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Red },
                    new Setter { Property = Label.FontFamilyProperty, Value = new OnPlatform<string> { Android = "MuseoSans_500.otf#MuseoSans-500" } }
                }
            });

            // Micro-size red text with a 5-unit left margin, for errors shown under an entry.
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

            // Reuses FontSizeGrid and MarginGrid, so blue grid entries and pickers share the same
            // per-platform size and top margin.
            resources.Add("EntryBlueGrid", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = Entry.FontSizeProperty, Value = resources["FontSizeGrid"] },
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = resources["MarginGrid"] },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["DematBlue"] }
                }
            });

            // The picker counterpart of EntryBlueGrid, with the same size, margin and blue
            // background.
            resources.Add("PickerBlueGrid", new Style(typeof(Valderel.Core.Forms.Controls.ValderelPicker))
            {
                Setters =
                {
                    new Setter { Property = Valderel.Core.Forms.Controls.ValderelPicker.FontSizeProperty, Value = resources["FontSizeGrid"] },
                    new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = resources["MarginGrid"] },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["DematBlue"] }
                }
            });

            // Centred white text in the MuseoSans font on Android.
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
            // Uses the same address card as SiteSelectionElevageDataTemplate.
            resources.Add("SiteElevageDataTemplate", new DataTemplate(LoadSiteElevageDataTemplate));
            // Delegates to a ListTemplate resource that is looked up when each cell is built, so
            // it must come from the merged App.xaml dictionary.
            resources.Add("ResultParameterDataTemplate", new DataTemplate(LoadResultParameterDataTemplate));
            resources.Add("AuditDataTemplate", new DataTemplate(LoadAuditDataTemplate));
            resources.Add("AutreSiteDataTemplate", new DataTemplate(LoadAutreSiteDataTemplate));
            resources.Add("DetailBonEnlevementDataTemplate", new DataTemplate(LoadDetailBonEnlevementDataTemplate));

            // Boxed booleans, so markup can refer to true and false by resource key.
            resources.Add("True", true);
            resources.Add("False", false);
            // One ViewModelLocator instance is shared by every consumer that reads this key.
            resources.Add("ViewModelLocator", new ViewModelLocator());

            // Convertisseurs
            resources.Add("IntToBoolConverter", new Converters.IntToBoolConverter());
            resources.Add("PluralResourceConverter", new Converters.PluralResourceConverter());
            resources.Add("NullableBooleanNegationConverter", new Converters.NullableBooleanNegationConverter());
            // The same converter type as the previous entry, but set so that a null input gives
            // false.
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


        /// <summary>
        /// Each call builds a new DataTemplate and realizes it at once, so every cell gets its own
        /// view tree.
        /// </summary>
        private object LoadSiteSelectionElevageDataTemplate()
        {
            return CreateAddressItemTemplate().CreateContent();
        }

        private object LoadSiteElevageDataTemplate()
        {
            return CreateAddressItemTemplate().CreateContent();
        }

        /// <summary>
        /// Throws when ListTemplate is missing or is not a DataTemplate, which happens the first
        /// time a cell is created.
        /// </summary>
        private object LoadResultParameterDataTemplate()
        {
            return ((DataTemplate)Resources["ListTemplate"]).CreateContent();
        }

        /// <summary>
        /// A new loader per cell; the loader keeps no state between calls.
        /// </summary>
        private object LoadAuditDataTemplate()
        {
            return new DataTemplateLoader().LoadDataTemplate();
        }

        /// <summary>
        /// An instance method, because the template reads this.Resources for the selection colour.
        /// </summary>
        private object LoadAutreSiteDataTemplate()
        {
            return CreerModeleAdresse().CreateContent();
        }

        private object LoadDetailBonEnlevementDataTemplate()
        {
            // Builds one loading summary card per cell, each with new controls.
            return new ChargementTemplate().LoadDataTemplate();
        }

        #endregion Resources

        /// <summary>
        /// A static address card with an identifier on the left, a thin divider, then the name over
        /// the full address. The bound item must expose IDM, Nom and AdresseComplete.
        /// </summary>
        private static DataTemplate CreateAddressItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // Shared by the divider box and the frame border, so both lines match.
                var separatorColor = Color.FromHex("#E2E2E2");

                var grid = new Grid
                {
                    BackgroundColor = Color.Default,
                    Padding = new Thickness(5),
                    Margin = new Thickness(5)
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The name row fits its text and the star row gives the address the remaining
                // height.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                // The columns are 70 wide for the identifier, 1 wide for the divider, and the rest
                // for the text.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var idLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 0, 5, 0)
                };
                idLabel.SetBinding(Label.TextProperty, new Binding("IDM"));
                Grid.SetRow(idLabel, 0);
                // Spanning both rows keeps the identifier centred against the name and the address
                // together.
                Grid.SetRowSpan(idLabel, 2);
                Grid.SetColumn(idLabel, 0);
                grid.Children.Add(idLabel);

                var separator = new BoxView
                {
                    Color = separatorColor
                };
                Grid.SetRow(separator, 0);
                // The divider fills the 1-unit column across both rows and forms a vertical line.
                Grid.SetRowSpan(separator, 2);
                Grid.SetColumn(separator, 1);
                grid.Children.Add(separator);

                var nameLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 13,
                    Margin = new Thickness(10, 0, 0, 0),
                    FontAttributes = FontAttributes.Bold
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Nom"));
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 2);
                grid.Children.Add(nameLabel);

                var addressLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 13,
                    Margin = new Thickness(10, 0, 0, 0)
                };
                addressLabel.SetBinding(Label.TextProperty, new Binding("AdresseComplete"));
                Grid.SetRow(addressLabel, 1);
                Grid.SetColumn(addressLabel, 2);
                grid.Children.Add(addressLabel);

                // A fixed HeightRequest of 50 holds each card at that height, so a long address
                // can be clipped instead of growing the cell.
                return new Frame
                {
                    CornerRadius = 10f,
                    Margin = new Thickness(5),
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White,
                    HasShadow = false,
                    BorderColor = separatorColor,
                    HeightRequest = 50,
                    Content = grid
                };
            });
        }

        /// <summary>
        /// A block version of the address card whose background comes from the item's Couleur, with
        /// a pink border while the item is selected.
        /// </summary>
        private DataTemplate CreerModeleAdresse()
        {
            return new DataTemplate(() =>
            {
                var conteneur = new StackLayout();

                // Inside the lambda the key is read each time a cell is built, so DematPink must
                // be in the app resources by then, or the lookup throws.
                var selection = new DataTrigger(typeof(StackLayout))
                {
                    Binding = new Binding("EstSelectionne"),
                    Value = "true"
                };
                selection.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Resources["DematPink"]
                });
                conteneur.Triggers.Add(selection);

                // The grid paints its own Couleur over the container, so the selected pink shows
                // only through the 5-unit margin around the card.
                var grille = new Grid
                {
                    Padding = new Thickness(10),
                    Margin = new Thickness(5),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Couleur must be a Color on the bound item; otherwise the grid keeps its default
                // background.
                grille.SetBinding(VisualElement.BackgroundColorProperty, "Couleur");
                // The name row fits its text; the star row below gives the address all remaining
                // height.
                grille.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grille.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                var nom = new Label
                {
                    TextColor = Color.White,
                    FontAttributes = FontAttributes.Bold
                };
                // Name and address share the white text colour, so they need a dark enough Couleur
                // to stay readable.
                nom.SetBinding(Label.TextProperty, "Nom");
                Grid.SetRow(nom, 0);
                grille.Children.Add(nom);

                var adresse = new Label
                {
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                adresse.SetBinding(Label.TextProperty, "AdresseComplete");
                Grid.SetRow(adresse, 1);
                grille.Children.Add(adresse);

                conteneur.Children.Add(grille);
                return conteneur;
            });
        }


		private sealed partial class DataTemplateLoader {

			/// <summary>
			/// Builds the card for one record: a Frame around a 4-row, 2-column grid. Column 0 (80
			/// wide) holds the progress indicator across all rows; column 1 holds the text rows.
			/// </summary>
			internal object LoadDataTemplate() {
				// The ring's track and background share one light grey, so only the green progress
				// part stands out.
				var iosProgress = new ProgressRing
				{
					RingThickness = 13,
					HeightRequest = 40,
					WidthRequest = 40,
					BackgroundColor = Color.FromRgb(242, 242, 242),
					ProgressColor = Color.FromRgb(142, 230, 154),
					RingBaseColor = Color.FromRgb(242, 242, 242),
					RingProgressColor = Color.FromRgb(142, 230, 154)
				};
				// Spans all four rows of the narrow first column, beside the text rows.
				Grid.SetRow(iosProgress, 0);
				Grid.SetRowSpan(iosProgress, 4);
				Grid.SetColumn(iosProgress, 0);
				// The iOS ring is bound to AvancementDecimal while the Android bar is bound to
				// Avancement with Minimun 0 and Maximun 100, so the two platforms read separate
				// properties of the same record.
				iosProgress.SetBinding(ProgressRing.AnimatedProgressProperty, new Binding("AvancementDecimal"));

				// The range is 0 to 100, so an Avancement of 45 fills just under half the circle.
				var androidProgress = new CircleProgressBar
				{
					Margin = new Thickness(1),
					WidthRequest = 30,
					HeightRequest = 30,
					Maximun = 100,
					Minimun = 0,
					BackColor = Color.FromRgb(242, 242, 242),
					TextColor = Color.Black,
					BarHeight = 30,
					AnimationDuration = 800,
					TextSize = 30,
					ForeColor = Color.FromRgb(142, 230, 154)
				};
				Grid.SetRow(androidProgress, 0);
				Grid.SetRowSpan(androidProgress, 4);
				Grid.SetColumn(androidProgress, 0);
				// The binding is TwoWay, so a value the control writes back to Value lands in
				// Avancement on the record.
				androidProgress.SetBinding(CircleProgressBar.ValueProperty, new Binding("Avancement", BindingMode.TwoWay));
				// The centre text comes from AvancementPourcentage, separately from the bar value.
				androidProgress.SetBinding(CircleProgressBar.TextProperty, new Binding("AvancementPourcentage", BindingMode.TwoWay));

				// Only the view for the running platform is used as the cell's progress indicator;
				// both controls are built on every platform.
				var progress = new OnPlatform<Xamarin.Forms.View>
				{
					iOS = iosProgress,
					Android = androidProgress
				};

				// Row 0 of the text column shows the audit name in bold.
				var nameLabel = new Label { TextColor = Color.Black, Margin = new Thickness(10, 0, 0, 0), FontAttributes = FontAttributes.Bold, FontSize = 13 };
				nameLabel.SetBinding(Label.TextProperty, new Binding("Nom"));
				Grid.SetRow(nameLabel, 0);
				Grid.SetColumn(nameLabel, 1);

				// The three spans join title, " v" and version, so a title "Audit" with version 2
				// shows "Audit v2".
				var titleSpan = new Span();
				titleSpan.SetBinding(Span.TextProperty, new Binding("Questionnaire.Titre"));
				var versionSpan = new Span();
				versionSpan.SetBinding(Span.TextProperty, new Binding("Questionnaire.Version"));
				var questionnaireLabel = new Label { TextColor = Color.Black, Margin = new Thickness(10, 0, 0, 0), FontSize = 12,
					FormattedText = new FormattedString() { Spans = { titleSpan, new Span() { Text = " v" }, versionSpan } } };
				Grid.SetRow(questionnaireLabel, 1);
				Grid.SetColumn(questionnaireLabel, 1);

				// The date and previous score sit side by side, each formatted by its own
				// converter.
				var dateLabel = new Label { TextColor = Color.Black, FontSize = 12, FontAttributes = FontAttributes.Italic };
				dateLabel.SetBinding(Label.TextProperty, new Binding("DateRecuperation", converter: new DateRecuperationConverter()));
				var noteLabel = new Label { TextColor = Color.Black, FontSize = 12, FontAttributes = FontAttributes.Italic };
				noteLabel.SetBinding(Label.TextProperty, new Binding("AncienneNote", converter: new NOteRecuperationConverter()));
				var recuperationLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(10, 0, 0, 0),
					Children = { dateLabel, noteLabel } };
				Grid.SetRow(recuperationLayout, 2);
				Grid.SetColumn(recuperationLayout, 1);

				var warningImage = new Image { Source = "warning.png", HeightRequest = 15 };
				// This row and column are ignored, because the image is a child of attenteLayout
				// rather than of the grid, and only the layout's own position counts.
				Grid.SetRow(warningImage, 2);
				Grid.SetColumn(warningImage, 1);
				// The state text beside the warning icon comes from EnAttenteEnvoiConverter
				// applied to Etat.
				var etatLabel = new Label { TextColor = Color.Black, FontSize = 14, FontAttributes = FontAttributes.Bold };
				etatLabel.SetBinding(Label.TextProperty, new Binding("Etat", converter: new EnAttenteEnvoiConverter()));
				var attenteLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(10, 0, 0, 0),
					Children = { warningImage, etatLabel } };
				// The pending-send row is shown only when IsEnAttenteEnvoiConverter maps Etat to
				// true; otherwise the retrieval date and previous score underneath stay uncovered.
				attenteLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Etat", converter: new IsEnAttenteEnvoiConverter()));
				Grid.SetRow(attenteLayout, 2);
				Grid.SetColumn(attenteLayout, 1);

				var syncImage = new Image { Source = "sync.png", VerticalOptions = LayoutOptions.End, HeightRequest = 15, Margin = new Thickness(0, 2, 0, 0) };
				// The sync icon is hidden while DateSynchronisation is null. The label beside it
				// is not hidden, so a record that was never synced shows only the empty label.
				syncImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("DateSynchronisation", converter: new IsNotNullConverter()));
				// Converting the invariant strings "Start" and "Center" yields TextAlignment.Start
				// and TextAlignment.Center.
				var syncLabel = new Label { Margin = new Thickness(0), TextColor = Color.Gray, VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
					VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
					FontSize = 10, FontAttributes = FontAttributes.Bold };
				// Formats the sync time as day first with a 24-hour clock, for example 05/03/2021
				// 14:07:09.
				syncLabel.SetBinding(Label.TextProperty, new Binding("DateSynchronisation", stringFormat: "{0:dd/MM/yyyy HH:mm:ss}"));
				// The inner StackLayout keeps the icon and the time together at the start of the
				// row, while the outer one fills the width.
				var syncLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(10, 0, 0, 0),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children =
					{
						new StackLayout
						{ Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand,
							Children = { syncImage, syncLabel }
						}
					}
				};
				Grid.SetRow(syncLayout, 3);
				Grid.SetColumn(syncLayout, 1);

				// Three Auto rows and a star row sit in a card with a 110 height request. The
				// columns are 80 for the progress indicator and the rest for text.
				var grid = new Grid() {
					Padding = new Thickness(10),
					Margin = new Thickness(2),
					HeightRequest = 110,
					RowDefinitions = {
						new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
						new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
						new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
						new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
					},
					ColumnDefinitions = {
						new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("80") },
						new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
					}
				};
				// OnPlatform<View> converts to the running platform's control when it is added,
				// and the row and column set earlier on that control place it.
				grid.Children.Add(progress);
				grid.Children.Add(nameLabel);
				grid.Children.Add(questionnaireLabel);
				grid.Children.Add(recuperationLayout);
				// attenteLayout is added after recuperationLayout and shares row 2, column 1 with
				// it, so when the pending-send warning is visible it is drawn on top of the date
				// and score line.
				grid.Children.Add(attenteLayout);
				grid.Children.Add(syncLayout);

				// The frame has rounded corners of 10 and no padding, so the grid's own padding
				// sets the inner spacing.
				return new Frame
				{
					CornerRadius = 10,
					Margin = new Thickness(5),
					Padding = new Thickness(0),
					BackgroundColor = Color.White,
					Content = grid
				};
			}
		}

		/// <summary>
		/// Builds a blue summary card for one loading: the site identifier with its icon on the
		/// left, a white divider, then icon and text rows for grouping, destination, lots and date.
		/// </summary>
		private sealed class ChargementTemplate
		{
			internal object LoadDataTemplate()
			{
				// Shows IDMSiteChargement centred under the location icon in the first column.
				var siteLabel = new Label {
					TextColor  = Color.White,
					FontAttributes = FontAttributes.Bold,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					Margin = new Thickness(0, 0, 5, 0)
				};
				siteLabel.SetBinding(Label.TextProperty, "IDMSiteChargement");

				var siteStack = new StackLayout {
					Children = {
						new Image {
							Source = ImageSource.FromFile ("lieu_white.png"),
							HeightRequest = 30
						},
						siteLabel
					},
					VerticalOptions = LayoutOptions.Center
				};

				var groupementImage = new Image {
					Source = ImageSource.FromFile ("groupement_white.png"),
					VerticalOptions = LayoutOptions.Center,
					HeightRequest = 30
				};
				// The icon and label share GroupementAffiche so they hide and show together. The
				// same applies to DateAffichee for the date.
				groupementImage.SetBinding(VisualElement.IsVisibleProperty, "GroupementAffiche");

				var groupementLabel = new Label {
					TextColor = Color.White,
					VerticalTextAlignment = TextAlignment.Center,
				};
				groupementLabel.SetBinding(Label.TextProperty, "Groupement");
				groupementLabel.SetBinding(VisualElement.IsVisibleProperty, "GroupementAffiche");

				// Row 1 shows the destination. It has no visibility binding, so it is always
				// shown.
				var destinationLabel = new Label {
					TextColor = Color.White,
					VerticalTextAlignment = TextAlignment.Center,
				};
				destinationLabel.SetBinding(Label.TextProperty, "Destination");

				// Row 2 lists the lots beside the animals icon.
				var lotsLabel = new Label {
					TextColor = Color.White,
					VerticalTextAlignment = TextAlignment.Center,
				};
				lotsLabel.SetBinding(Label.TextProperty, "Lots");

				// Aligned to the top, like the date text, because the last row is a star row and
				// can be taller than its content.
				var dateImage = new Image {
					Source = ImageSource.FromFile("crayon_white.png"),
					VerticalOptions = LayoutOptions.Start,
					HeightRequest = 20
				};
				dateImage.SetBinding(VisualElement.IsVisibleProperty, "DateAffichee");

				var dateLabel = new Label {
					TextColor = Color.White,
					VerticalTextAlignment = TextAlignment.Start,
				};
				dateLabel.SetBinding(Label.TextProperty, "Date");
				dateLabel.SetBinding(VisualElement.IsVisibleProperty, "DateAffichee");

				// DematBlue and DematPink must exist in the application resources before this
				// template is built, or the lookup fails.
				var grid = new Grid() {
					BackgroundColor = (Color)App.Current.Resources["DematBlue"],
					Padding = new Thickness(10),
					Margin = new Thickness(5),
					VerticalOptions = LayoutOptions.FillAndExpand,
					RowDefinitions = { 
						new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto)},
						new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto)},
						new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto)},
						new RowDefinition{ Height = new GridLength (1, GridUnitType.Star) },
					},
					ColumnDefinitions = { 
						new ColumnDefinition { Width = new GridLength (60) },
						new ColumnDefinition { Width = new GridLength (1) },
						new ColumnDefinition { Width = new GridLength (25) },
						new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
					},
					Children = { 
						{ siteStack, 0, 1, 0, 4 },
						{ new BoxView {
							// Column 1 is 1 unit wide, so this white box draws a vertical divider
							// between the site and the details.
							Color = Color.White
						}, 1, 2, 0, 4 },
						{ groupementImage, 2, 0 },
						{ groupementLabel, 3, 0 },
						{ new Image {
							// This icon goes to column 2, row 1, in the (view, left, top) form.
							// The four-number form used for siteStack and the divider gives left,
							// right, top and bottom, so 0, 1, 0, 4 covers column 0 across rows 0
							// to 3.
							Source = ImageSource.FromFile ("destination_white.png"), 
							VerticalOptions = LayoutOptions.Center,
							HeightRequest = 30
						}, 2, 1 },
						{ destinationLabel, 3, 1 },
						{ new Image {
							// The animals icon sits in column 2, row 2, beside the Lots label, and
							// like the destination icon it has no visibility binding.
							Source = ImageSource.FromFile("animaux_white.png"), 
							VerticalOptions = LayoutOptions.Center,
							HeightRequest = 30
						}, 2, 2 },
						{ lotsLabel, 3, 2 },
						{ dateImage, 2, 3 },
						{ dateLabel, 3, 3 }
					}
				};

				// The outer StackLayout carries the selection colour. Its pink shows only in the
				// 5-unit margin around the grid, because the grid keeps its own blue background,
				// so a selected card gets a pink frame.
				return new StackLayout()
				{
					Children = { grid },
					Triggers = { 
						new DataTrigger(typeof(StackLayout))
						{
							// The pink applies only while EstSelectionne matches "true". Otherwise
							// the StackLayout reverts to its default background.
							Binding = new Binding("EstSelectionne"), Value = "true", Setters = { new Setter() { Property = StackLayout.BackgroundColorProperty, Value = App.Current.Resources["DematPink"] } }
						}
					}
				};
			}
		}
    }
}
