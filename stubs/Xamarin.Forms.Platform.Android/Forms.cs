// Stand-in de Xamarin.Forms.Platform.Android : Forms.Init pose des services de plateforme sans écran (fil principal
// d'Android, minuteries, tailles de police d'Android), enregistre les renderers et effets exportés ; membres appelés seulement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    /// <summary>Exporte un renderer Android pour un type d'élément.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    /// <summary>Initialisation de Xamarin.Forms sur Android.</summary>
    public static class Forms
    {
        /// <summary>Contexte (l'activité) passé à Init.</summary>
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
                return;
            Device.PlatformServices = new AndroidPlatformServices();
            ExpressionSearch.Default = new AndroidExpressionSearch();
            Device.Info = new AndroidDeviceInfo(activity);
            // The idiom is always Phone here; the real Forms.Init picks Tablet or Phone from the
            // screen's smallest width.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Trouve les objets d'un type donné que nomme une expression (constantes, champs capturés) : les vues
    /// dont dépend une contrainte de RelativeLayout.
    /// </summary>
    internal sealed class AndroidExpressionSearch : System.Linq.Expressions.ExpressionVisitor, IExpressionSearch
    {
        private readonly List<object> _found = new List<object>();
        private Type _type;

        public List<T> FindObjects<T>(System.Linq.Expressions.Expression expression) where T : class
        {
            _found.Clear();
            _type = typeof(T);
            Visit(expression);
            return _found.OfType<T>().Distinct().ToList();
        }

        protected override System.Linq.Expressions.Expression VisitConstant(System.Linq.Expressions.ConstantExpression node)
        {
            if (_type.IsInstanceOfType(node.Value))
                _found.Add(node.Value);
            return base.VisitConstant(node);
        }

        protected override System.Linq.Expressions.Expression VisitMember(System.Linq.Expressions.MemberExpression node)
        {
            if (node.Expression is System.Linq.Expressions.ConstantExpression constant && node.Member is FieldInfo field)
            {
                object value = field.GetValue(constant.Value);
                if (_type.IsInstanceOfType(value))
                    _found.Add(value);
            }
            return base.VisitMember(node);
        }
    }

    /// <summary>Services de plateforme sans écran : fil principal de l'appareil, minuteries, stockage dans le dossier des données.</summary>
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        private static readonly Handler MainHandler = new Handler(Looper.MainLooper);

        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// The theme is always Light here, whereas the real platform services read the device's
        /// night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainHandler.Post(action);

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        string IPlatformServices.GetMD5Hash(string input) => GetHash(input);

        /// <summary>Tailles de police d'Android (en dp).</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here; the real implementation maps known platform color
        /// names to Android colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Native views are never measured here and every size request is zero, unlike the real
        /// platform, which measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync() : null;
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage(global::Android.App.Application.Context.FilesDir.AbsolutePath);

        /// <summary>
        /// The URI is only logged; the real platform starts an Android activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine($"[Android] Open {uri}");

        public void QuitApplication() => Console.WriteLine("[Android] Quit");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainHandler.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        private sealed class AndroidTicker : Ticker
        {
            private Timer _timer;

            protected override void EnableTimer() => _timer = new Timer(_ => MainHandler.Post(() => SendSignals()), null, 16, 16);

            protected override void DisableTimer() => _timer?.Dispose();
        }

        /// <summary>Stockage de l'application dans un dossier.</summary>
        private sealed class IsolatedStorage : IIsolatedStorageFile
        {
            private readonly string _root;

            public IsolatedStorage(string root)
            {
                _root = root;
                Directory.CreateDirectory(root);
            }

            private string Full(string path) => Path.Combine(_root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }
    }

    /// <summary>Mesures de l'écran de l'appareil.</summary>
    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        private readonly global::Android.Util.DisplayMetrics _metrics;

        public AndroidDeviceInfo(Context context)
        {
            _metrics = context.Resources.DisplayMetrics;
            // Orientation stays Portrait, since nothing here updates it on a configuration change
            // the way the real platform does.
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(_metrics.WidthPixels, _metrics.HeightPixels);

        public override Size ScaledScreenSize => new Size(_metrics.WidthPixels / _metrics.Density, _metrics.HeightPixels / _metrics.Density);

        public override double ScalingFactor => _metrics.Density;
    }

    /// <summary>Styles du système (Device.Styles) : tailles de police d'Android.</summary>
    internal sealed class ResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// The sizes here are fixed numbers, while the real provider reads them from the Android
        /// theme's text appearances.
        /// </summary>
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            Add(resources, Device.Styles.TitleStyleKey, 24);
            Add(resources, Device.Styles.SubtitleStyleKey, 16);
            Add(resources, Device.Styles.BodyStyleKey, 14);
            Add(resources, Device.Styles.CaptionStyleKey, 12);
            Add(resources, Device.Styles.ListItemTextStyleKey, 16);
            Add(resources, Device.Styles.ListItemDetailTextStyleKey, 14);
            return resources;
        }

        private static void Add(ResourceDictionary resources, string key, double fontSize)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            resources[key] = style;
        }
    }

    /// <summary>Conversions de couleurs.</summary>
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) => self.IsDefault ? global::Android.Graphics.Color.Black
            : global::Android.Graphics.Color.Argb((int)(self.A * 255), (int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255));
    }

    /// <summary>Conversions d'unités.</summary>
    public static class ContextExtensions
    {
        public static float ToPixels(this Context self, double dp) => (float)Math.Round(dp * self.Resources.DisplayMetrics.Density);
    }

    /// <summary>Type de saisie d'un clavier Forms.</summary>
    public static class KeyboardExtensions
    {
        public static global::Android.Text.InputTypes ToInputType(this Keyboard self)
        {
            if (self == Keyboard.Numeric)
                return global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal;
            if (self == Keyboard.Text || self == Keyboard.Chat)
                return global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextFlagCapSentences;
            // Email, Telephone, Url and the other keyboards fall back to plain text here, whereas
            // the real extension gives each its own input type.
            return global::Android.Text.InputTypes.ClassText;
        }
    }
}
