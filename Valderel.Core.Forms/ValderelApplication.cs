using Xamarin.Forms;

namespace Valderel.Core.Forms
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Resources;
    using GalaSoft.MvvmLight.Ioc;
    using Valderel.Core.Exceptions;
    using Valderel.Core.Localization;
    using Valderel.Core.Forms.Exceptions;

    /// <summary>
    /// Defines global colors.
    /// </summary>
    public static class SystemColors
    {
        /// <summary>
        /// Gets or sets the background <see cref="Color"/>.
        /// </summary>
        public static Color BackgroundColor { get; set; } = Color.White;

        /// <summary>
        /// Core blue color in RGB.
        /// </summary>
        public const string ValderelBlueHexValue = "#2099AD";

        /// <summary>
        /// Core green color in RGB.
        /// </summary>
        public const string ValderelGreenHexValue = "#73B556";

        /// <summary>
        /// Core orange color in RGB.
        /// </summary>
        public const string ValderelOrangeHexValue = "#ED8126";

        /// <summary>
        /// Core red color in RGB.
        /// </summary>
        public const string ValderelRedHexValue = "#FFFF4040";

        /// <summary>
        /// Core gray color in RGB.
        /// </summary>
        public const string ValderelGrayHexValue = "#FFE3E3E3";

        /// <summary>
        /// Gets the valderel blue <see cref="Color"/>.
        /// </summary>
        /// <value>
        /// The valderel blue <see cref="Color"/>.
        /// </value>
        public static Color ValderelBlue { get; } = Color.FromHex(ValderelBlueHexValue);

        /// <summary>
        /// Gets the valderel green <see cref="Color"/>.
        /// </summary>
        /// <value>
        /// The valderel green <see cref="Color"/>.
        /// </value>
        public static Color ValderelGreen { get; } = Color.FromHex(ValderelGreenHexValue);

        /// <summary>
        /// Gets the valderel orange <see cref="Color"/>.
        /// </summary>
        /// <value>
        /// The valderel orange <see cref="Color"/>.
        /// </value>
        public static Color ValderelOrange { get; } = Color.FromHex(ValderelOrangeHexValue);

        /// <summary>
        /// Gets the valderel red <see cref="Color"/>.
        /// </summary>
        /// <value>
        /// The valderel red <see cref="Color"/>.
        /// </value>
        public static Color ValderelRed { get; } = Color.FromHex(ValderelRedHexValue);

        /// <summary>
        /// Gets the valderel gray <see cref="Color"/>.
        /// </summary>
        /// <value>
        /// The valderel gray <see cref="Color"/>.
        /// </value>
        public static Color ValderelGray { get; } = Color.FromHex(ValderelGrayHexValue);
    }

    /// <summary>
    /// Defines the Valderel Core forms application.
    /// </summary>
    public abstract class ValderelApplication : Application
    {
        /// <summary>
        /// Gets the current <see cref="ValderelApplication"/>.
        /// </summary>
        /// <value>
        /// The <see cref="ValderelApplication"/> <see cref="Application.Current"/>.
        /// </value>
        public new static ValderelApplication Current => (ValderelApplication)Application.Current;

        /// <summary>
        /// Sets the <see cref="ResourceManager"/> in this constructor.
        /// Also registers <see cref="IExceptionLoggerService"/> a specific implementation for Forms.
        /// </summary>
        /// <param name="resourceManager">An instance of a <see cref="ResourceManager"/>.</param>
        public ValderelApplication(ResourceManager resourceManager)
        {
            // The manager is used as the first lookup by the translate extension, so the strings
            // of the app take precedence over the library strings.
            this.ResourceManager = resourceManager;
            // The culture is read once here; later changes of the device culture are not picked up
            // until the app is created again.
            this.Culture = Localize.Instance.GetCurrentCultureInfo();

            // Registering in the constructor means that every service resolved afterwards gets the
            // Insights logger; resolving the logger before the app object exists fails or yields
            // another registration.
            SimpleIoc.Default.Register<IExceptionLoggerService, InsightsExceptionLoggerService>();

            // Les styles que lisent les contrôles de Valderel.Core.Forms sont ajoutés à chaque
            // dictionnaire de ressources posé, s'il ne les a pas déjà.
            this.AddValderelStyles();
            this.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Resources))
                    this.AddValderelStyles();
            };
        }

        /// <summary>
        /// Ajoute aux ressources les styles de Valderel.Core.Forms qui y manquent.
        /// </summary>
        private void AddValderelStyles()
        {
            var styles = new Dictionary<string, Style>
            {
                { "ValderelTitleStyle", new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = 20d }, new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold }, new Setter { Property = Label.TextColorProperty, Value = SystemColors.ValderelBlue } } } },
                { "ValderelSubtitleStyle", new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = 16d }, new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold } } } },
                { "HorizontalSeparatorLevel1Style", new Style(typeof(BoxView)) { Setters = { new Setter { Property = VisualElement.HeightRequestProperty, Value = 2d }, new Setter { Property = BoxView.ColorProperty, Value = SystemColors.ValderelBlue }, new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5) } } } },
                { "HorizontalSeparatorLevel3StyleWithoutMargin", new Style(typeof(BoxView)) { Setters = { new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d }, new Setter { Property = BoxView.ColorProperty, Value = SystemColors.ValderelGray } } } },
                { "VerticalSeparatorStyle", new Style(typeof(BoxView)) { Setters = { new Setter { Property = VisualElement.WidthRequestProperty, Value = 1d }, new Setter { Property = BoxView.ColorProperty, Value = SystemColors.ValderelGray } } } },
                { "MultiPanelBackButtonStyle", new Style(typeof(Button)) { Setters = { new Setter { Property = Button.TextProperty, Value = "<" }, new Setter { Property = Button.TextColorProperty, Value = SystemColors.ValderelBlue }, new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start } } } },
            };

            foreach (var style in styles)
            {
                if (!this.Resources.TryGetValue(style.Key, out _))
                    this.Resources.Add(style.Key, style.Value);
            }
        }

        /// <summary>
        /// Gets the <see cref="Application"/> <see cref="ResourceManager"/>.
        /// </summary>
        /// <value>
        /// The valderel application <see cref="ResourceManager"/>.
        /// </value>
        public ResourceManager ResourceManager { get; private set; }

        /// <summary>
        /// Gets the <see cref="CultureInfo"/> for the app culture.
        /// </summary>
        /// <value>
        /// The valderel application <see cref="CultureInfo"/>.
        /// </value>
        public CultureInfo Culture { get; private set; }
    }
}
