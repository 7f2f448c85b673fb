using Xamarin.Forms;

namespace Valderel.Core.Forms
{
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
