// Stand-in de Mono.Android : Android.OS (fil principal, verrous de veille, horloge), Util, Net, Webkit, Preferences,
// Database, Media, Bluetooth et la bibliothèque de support ; membres appelés seulement.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Android.Content;

namespace Android.OS
{
    /// <summary>État sauvegardé d'une activité.</summary>
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        O = 26,
        P = 28
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    /// <summary>Boucle de messages du fil principal : un fil qui exécute dans l'ordre ce qu'on lui poste.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        private static readonly Lazy<Looper> _main = new Lazy<Looper>(() => new Looper());
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;

        private Looper()
        {
            _thread = new Thread(() =>
            {
                // Comme sur Android : les suites des await du fil principal y reviennent, leurs exceptions aussi ; une
                // exception qui s'échappe de la boucle n'est pas rattrapée : elle est écrite et le processus se termine en échec.
                SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
                foreach (var action in _queue.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public static Looper MainLooper => _main.Value;

        /// <summary>Vrai sur le fil de cette boucle.</summary>
        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        internal void Post(Action action) => _queue.Add(action);

        /// <summary>Contexte de synchronisation du fil d'une boucle : ce qu'on lui poste passe par la boucle.</summary>
        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    _looper.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>Poste des actions sur la boucle d'un fil.</summary>
    public class Handler : Java.Lang.Object
    {
        private readonly Looper _looper;

        public Handler(Looper looper)
        {
            _looper = looper;
        }

        public bool Post(Action action)
        {
            _looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Timer timer = null;
            timer = new Timer(_ => { timer.Dispose(); _looper.Post(action); }, null, delayMillis, Timeout.Infinite);
            return true;
        }
    }

    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1,
        ScreenBright = 10
    }

    /// <summary>Verrous de veille.</summary>
    public class PowerManager : Java.Lang.Object
    {
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(tag);

        public class WakeLock : Java.Lang.Object
        {
            private readonly string _tag;
            private int _count;

            internal WakeLock(string tag)
            {
                _tag = tag;
            }

            public void Acquire() => Interlocked.Increment(ref _count);

            public void Release()
            {
                if (Interlocked.Decrement(ref _count) < 0)
                    throw new InvalidOperationException($"WakeLock under-locked {_tag}");
            }
        }
    }

    /// <summary>Horloge depuis le démarrage de l'appareil (ici : du processus).</summary>
    public static class SystemClock
    {
        private static readonly Stopwatch Boot = Stopwatch.StartNew();

        public static long ElapsedRealtime() => Boot.ElapsedMilliseconds;
    }

    /// <summary>Dossiers publics du stockage externe, sous le dossier des données.</summary>
    public static class Environment
    {
        public static string DirectoryDownloads => "Download";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = System.IO.Path.Combine(Context.DataDirectory, "external", type);
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    /// <summary>Jeton d'une fenêtre.</summary>
    public interface IBinder
    {
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1
    }

    /// <summary>Mesures de l'écran de l'appareil (un téléphone 1080 x 1920 à 3 pixels par dp).</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; } = 3f;
        public int WidthPixels { get; } = 1080;
        public int HeightPixels { get; } = 1920;
    }

    public sealed class Size : Java.Lang.Object
    {
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit == ComplexUnitType.Dip ? value * metrics.Density : value;
    }
}

namespace Android.Net
{
    /// <summary>Adresse URI.</summary>
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string _value;

        private Uri(string value)
        {
            _value = value;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);

        public override string ToString() => _value;
    }
}

namespace Android.Webkit
{
    /// <summary>Types MIME connus par extension.</summary>
    public sealed class MimeTypeMap : Java.Lang.Object
    {
        private static readonly Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["pdf"] = "application/pdf", ["apk"] = "application/vnd.android.package-archive", ["txt"] = "text/plain",
            ["html"] = "text/html", ["htm"] = "text/html", ["xml"] = "text/xml", ["csv"] = "text/csv",
            ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png", ["gif"] = "image/gif",
            ["doc"] = "application/msword", ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ["zip"] = "application/zip", ["mp4"] = "video/mp4"
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        public string GetMimeTypeFromExtension(string extension) => Types.TryGetValue(extension, out var type) ? type : null;
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>Préférences par défaut : le fichier "Settings" du dossier des données.</summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => new FileSharedPreferences("Settings");
    }
}

namespace Android.Database.Sqlite
{
    /// <summary>Base SQLite ouverte par le contexte ; l'application y accède ensuite par sqlite-net.</summary>
    public class SQLiteDatabase : Java.Lang.Object
    {
        internal SQLiteDatabase(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public interface ICursorFactory
        {
        }
    }
}

namespace Android.Media
{
    public enum SoundEffect
    {
        Click = 0
    }

    public enum Stream
    {
        Notification = 5
    }

    public enum Tone
    {
        PropBeep = 24,
        PropAck = 25,
        PropNack = 26
    }

    /// <summary>Son de l'appareil : écrit sur la console.</summary>
    public class AudioManager : Java.Lang.Object
    {
        public void PlaySoundEffect(SoundEffect effectType) => Console.WriteLine($"[Android] Sound {effectType}");
    }

    /// <summary>Générateur de tonalités : écrit sur la console.</summary>
    public class ToneGenerator : Java.Lang.Object
    {
        public ToneGenerator(Stream streamType, int volume)
        {
        }

        public bool StartTone(Tone toneType)
        {
            Console.WriteLine($"[Android] Tone {toneType}");
            return true;
        }

        public void Release()
        {
        }
    }
}

namespace Android.Bluetooth
{
    /// <summary>Adaptateur Bluetooth : l'appareil stand-in n'en a pas (DefaultAdapter est null).</summary>
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        private BluetoothAdapter()
        {
        }

        public static BluetoothAdapter DefaultAdapter => null;

        public bool IsEnabled => false;

        public ICollection<BluetoothDevice> BondedDevices => new BluetoothDevice[0];
    }

    public sealed class BluetoothDevice : Java.Lang.Object
    {
        private BluetoothDevice()
        {
        }

        public string Name { get; }

        public BluetoothSocket CreateInsecureRfcommSocketToServiceRecord(Java.Util.UUID uuid) => throw new Java.Lang.Exception("Bluetooth indisponible");
    }

    public sealed class BluetoothSocket : Java.Lang.Object
    {
        private BluetoothSocket()
        {
        }

        public bool IsConnected => false;

        public System.IO.Stream InputStream => System.IO.Stream.Null;

        public void Connect() => throw new Java.Lang.Exception("Bluetooth indisponible");

        public void Close()
        {
        }
    }
}

namespace Android.Support.V4.Content
{
    /// <summary>Bibliothèque de support : accès aux ressources d'un contexte.</summary>
    public static class ContextCompat
    {
        /// <summary>Couleur d'une ressource Resource.Color : le texte "#AARRGGBB" de Resources/values/colors.xml.</summary>
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
    }
}
