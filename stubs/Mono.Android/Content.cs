// Stand-in de Mono.Android : contexte (fichiers et bases dans le dossier DEMAT_DATA), intentions, préférences partagées
// gardées dans un fichier, ressources, membres appelés seulement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    /// <summary>Contexte de l'application : dossiers, services du système, ressources.</summary>
    public class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string InputMethodService = "input_method";
        public const string WindowService = "window";
        public const string AudioService = "audio";
        public const string ClipboardService = "clipboard";

        private static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();

        /// <summary>Dossier des données de l'application : DEMAT_DATA, sinon un dossier temporaire.</summary>
        internal static string DataDirectory
        {
            get
            {
                var folder = System.Environment.GetEnvironmentVariable("DEMAT_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Path.GetTempPath(), "Demat");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public Resources Resources { get; } = new Resources();

        public Looper MainLooper => Looper.MainLooper;

        /// <summary>
        /// Unlike Android, where the external cache directory is on external storage and can be
        /// null when that storage is unavailable, here it is never null and is a folder under the
        /// data directory.
        /// </summary>
        public Java.IO.File ExternalCacheDir => Folder("cache");

        public Java.IO.File FilesDir => Folder("files");

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            lock (Services)
            {
                if (!Services.TryGetValue(name, out var service))
                {
                    switch (name)
                    {
                        case AlarmService: service = new AlarmManager(); break;
                        case NotificationService: service = new NotificationManager(); break;
                        case PowerService: service = new PowerManager(); break;
                        case InputMethodService: service = new Views.InputMethods.InputMethodManager(); break;
                        case WindowService: service = new Views.WindowManager(Resources.DisplayMetrics); break;
                        case AudioService: service = new Media.AudioManager(); break;
                        case ClipboardService: service = new ClipboardManager(); break;
                        default: return null;
                    }
                    Services[name] = service;
                }
                return service;
            }
        }

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>Aucune autre application n'est installée ici : une intention sans destinataire est refusée.</summary>
        public void StartActivity(Intent intent)
        {
            Console.WriteLine($"[Android] StartActivity {intent}");
            // Every intent throws here, even an explicit one whose Component names a class,
            // whereas Android starts the matching activity when one exists.
            throw new ActivityNotFoundException($"No Activity found to handle {intent}");
        }

        /// <summary>Valeurs des attributs dans le thème posé par SetTheme.</summary>
        public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray(Resources, Theme, attrs);

        public Java.IO.File GetDatabasePath(string name) => new Java.IO.File(Path.Combine(Folder("databases").AbsolutePath, name));

        /// <summary>Crée le fichier de la base s'il manque (un fichier vide est une base SQLite vide).</summary>
        public Database.Sqlite.SQLiteDatabase OpenOrCreateDatabase(string name, FileCreationMode mode, Database.Sqlite.SQLiteDatabase.ICursorFactory factory)
        {
            // The mode and factory arguments are ignored here, whereas Android applies the
            // creation mode and uses the factory to build cursors.
            var path = GetDatabasePath(name).AbsolutePath;
            if (!File.Exists(path))
                File.WriteAllBytes(path, new byte[0]);
            return new Database.Sqlite.SQLiteDatabase(path);
        }

        public virtual void SetTheme(int resId)
        {
            Theme = resId;
        }

        internal int Theme { get; private set; }

        private static Java.IO.File Folder(string name)
        {
            var path = Path.Combine(DataDirectory, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    /// <summary>Presse-papiers de l'appareil.</summary>
    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
    }

    /// <summary>Contenu du presse-papiers.</summary>
    public class ClipData : Java.Lang.Object
    {
        private ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; }

        public string Text { get; }

        public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);
    }

    /// <summary>Aucune activité ne traite l'intention.</summary>
    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    /// <summary>Intention : action, données et destinataire.</summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        private readonly Dictionary<string, string[]> _extras = new Dictionary<string, string[]>();

        /// <summary>
        /// The context argument is ignored here, whereas Android takes the component's package from
        /// it.
        /// </summary>
        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }

        public Android.Net.Uri Data { get; private set; }

        public string Type { get; private set; }

        /// <summary>Classe destinataire d'une intention explicite.</summary>
        public Type Component { get; }

        public ActivityFlags Flags { get; private set; }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            _extras[name] = value;
            return this;
        }

        public override string ToString() => $"Intent {{ act={Action} dat={Data} typ={Type} cmp={Component?.FullName} {string.Join(" ", _extras.Select(e => e.Key + "=" + string.Join(",", e.Value)))} }}";
    }

    /// <summary>Récepteur de diffusions.</summary>
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);

        /// <summary>Garde la diffusion ouverte après le retour de OnReceive, jusqu'à Finish.</summary>
        public PendingResult GoAsync() => new PendingResult();

        public sealed class PendingResult : Java.Lang.Object
        {
            /// <summary>
            /// Finish does nothing in this stub, whereas in Android it ends the broadcast that
            /// GoAsync kept open.
            /// </summary>
            public void Finish()
            {
            }
        }
    }

    /// <summary>Préférences partagées.</summary>
    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
    }

    /// <summary>Modification des préférences partagées.</summary>
    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor Clear();

        bool Commit();
    }

    /// <summary>
    /// Préférences gardées dans un fichier XML du dossier des données ; les préférences par défaut sont le fichier
    /// "Settings", celui qu'utilisent les réglages de l'application (Plugin.Settings).
    /// </summary>
    internal sealed class FileSharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        private readonly string _path;
        private bool _clear;

        public FileSharedPreferences(string name)
        {
            _path = Path.Combine(Context.DataDirectory, name + ".settings.xml");
        }

        public ISharedPreferencesEditor Edit()
        {
            _clear = false;
            return this;
        }

        public ISharedPreferencesEditor Clear()
        {
            _clear = true;
            return this;
        }

        public bool Commit()
        {
            // Only a pending Clear is written here, as an empty settings element, and Commit
            // always returns true, whereas Android's Commit writes every pending change and
            // returns false when the write fails.
            if (_clear)
                new XDocument(new XElement("settings")).Save(_path);
            return true;
        }
    }

    public interface IDialogInterface
    {
        void Dismiss();

        void Cancel();
    }

    public interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    /// <summary>Bouton d'un dialogue.</summary>
    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class DialogMultiChoiceClickEventArgs : DialogClickEventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked) : base(which)
        {
            IsChecked = isChecked;
        }

        public bool IsChecked { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }
}

namespace Android.Content.Res
{
    /// <summary>Ressources : textes et identifiants des classes Resource générées, mesures de l'écran.</summary>
    public class Resources : Java.Lang.Object
    {
        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();

        /// <summary>Texte d'une ressource : le nom est pris de la classe Resource.String qui déclare l'identifiant,
        /// le texte des fichiers Resources/values/*.xml incorporés à l'assembly de cette classe.</summary>
        public string GetString(int id) => Value("String", "string", id);

        /// <summary>Couleur d'une ressource Resource.Color.</summary>
        public int GetColor(int id) => ColorValue(Value("Color", "color", id)).Value;

        /// <summary>Couleur d'une valeur : "#RRGGBB", "#AARRGGBB", "@color/nom" ou "@android:color/nom" ; null sinon.</summary>
        internal int? ColorValue(string value)
        {
            if (value == null)
                return null;
            if (value.StartsWith("#"))
                return (int)Convert.ToUInt32(value.Length == 7 ? "FF" + value.Substring(1) : value.Substring(1), 16);
            var parts = value.Split('/');
            var framework = parts[0] == "@android:color";
            var field = Fields("Color").FirstOrDefault(f => string.Equals(f.Field.Name, parts[parts.Length - 1].Replace("_", ""), StringComparison.OrdinalIgnoreCase)
                && (parts[0] == "@color" || framework) && (f.Assembly == typeof(Resources).Assembly) == framework).Field;
            return field == null ? (int?)null : GetColor((int)field.GetValue(null));
        }

        /// <summary>Valeur d'un attribut dans un thème : item du style (ou de ses parents dans le même fichier), null sinon.</summary>
        internal string ThemeValue(int theme, int attr)
        {
            var field = Fields("Attribute").FirstOrDefault(f => (int)f.Field.GetValue(null) == attr).Field;
            if (field == null || theme == 0)
                return null;
            var name = (field.DeclaringType.Assembly == typeof(Resources).Assembly ? "android:" : "") + char.ToLowerInvariant(field.Name[0]) + field.Name.Substring(1);
            var style = Find("Style", "style", theme);
            while (style != null)
            {
                var item = style.Elements("item").FirstOrDefault(e => (string)e.Attribute("name") == name);
                if (item != null)
                    return item.Value.Trim();
                var parent = (string)style.Attribute("parent");
                style = style.Parent.Elements("style").FirstOrDefault(e => parent != null && (string)e.Attribute("name") == parent);
            }
            return null;
        }

        private static string Value(string kind, string element, int id)
        {
            var value = Find(kind, element, id);
            if (value == null)
                throw new NotFoundException($"{kind} resource ID #0x{id:x}");
            return value.Value.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
        }

        private static XElement Find(string kind, string element, int id)
        {
            foreach (var (assembly, field) in Fields(kind))
            {
                if ((int)field.GetValue(null) != id)
                    continue;
                foreach (var name in assembly.GetManifestResourceNames().Where(n => n.StartsWith("Resources/values/")))
                {
                    using (var stream = assembly.GetManifestResourceStream(name))
                    {
                        var value = XDocument.Load(stream).Root.Elements(element).FirstOrDefault(e => (string)e.Attribute("name") == field.Name);
                        if (value != null)
                            return value;
                    }
                }
            }
            return null;
        }

        /// <summary>Identifiant d'une ressource "paquet:type/nom", ou 0.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // The defPackage argument is ignored here, and names match case-insensitively once
            // underscores are dropped, whereas Android matches the exact resource name within the
            // given package.
            var parts = name.Split(':', '/');
            var type = parts.Length == 3 ? parts[1] : defType;
            var field = Fields(char.ToUpperInvariant(type[0]) + type.Substring(1))
                .FirstOrDefault(f => string.Equals(f.Field.Name, parts[parts.Length - 1].Replace("_", ""), StringComparison.OrdinalIgnoreCase)).Field;
            return field == null ? 0 : (int)field.GetValue(null);
        }

        private static IEnumerable<(Assembly Assembly, FieldInfo Field)> Fields(string kind)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
                .Where(t => t.DeclaringType?.Name == "Resource" && t.Name == kind)
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (t.Assembly, f)));
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    /// <summary>Valeurs d'attributs lues dans un thème.</summary>
    public class TypedArray : Java.Lang.Object
    {
        private readonly Resources _resources;
        private readonly string[] _values;

        internal TypedArray(Resources resources, int theme, int[] attrs)
        {
            _resources = resources;
            _values = attrs.Select(a => resources.ThemeValue(theme, a)).ToArray();
        }

        public Graphics.Color GetColor(int index, int defValue) => new Graphics.Color(_resources.ColorValue(_values[index]) ?? defValue);

        public Graphics.Drawables.Drawable GetDrawable(int index)
        {
            if (_values[index] == null)
                return null;
            var color = _resources.ColorValue(_values[index]);
            return color == null ? new Graphics.Drawables.Drawable() : new Graphics.Drawables.ColorDrawable(new Graphics.Color(color.Value));
        }
    }

    /// <summary>Couleurs par état.</summary>
    public class ColorStateList : Java.Lang.Object
    {
        private readonly int[][] _states;
        private readonly int[] _colors;

        public ColorStateList(int[][] states, int[] colors)
        {
            _states = states;
            _colors = colors;
        }

        public static ColorStateList ValueOf(Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });

        /// <summary>Couleur du premier état dont tous les attributs sont dans stateSet, sinon la valeur par défaut.</summary>
        public int GetColorForState(int[] stateSet, Graphics.Color defaultColor)
        {
            for (var i = 0; i < _states.Length; i++)
                if (_states[i].All(s => s > 0 ? stateSet.Contains(s) : !stateSet.Contains(-s)))
                    return _colors[i];
            return defaultColor.ToArgb();
        }
    }
}
