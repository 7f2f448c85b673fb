// Remplaçant de Plugin.Settings (paquet non servi ici) : réglages gardés dans un fichier XML du dossier
// DEMAT_DATA (par défaut un dossier temporaire), relu à chaque accès pour survivre à un redémarrage.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>Accès aux réglages de l'application.</summary>
    public static class CrossSettings
    {
        /// <summary>
        /// Current is backed here by one XML file per file name, unlike the library's Android
        /// implementation, which keeps values in SharedPreferences.
        /// </summary>
        private static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new FileSettings());

        /// <summary>Réglages courants.</summary>
        public static ISettings Current => _current.Value;
    }

    /// <summary>Réglages gardés dans un fichier XML par nom de fichier (par défaut "Settings").</summary>
    internal class FileSettings : ISettings
    {
        private static readonly object _lock = new object();
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// A null fileName falls back to a file named Settings here, whereas the library with a
        /// null fileName uses the app's default shared preferences.
        /// </summary>
        private static string GetPath(string fileName)
        {
            string folder = Environment.GetEnvironmentVariable("DEMAT_DATA");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Path.GetTempPath(), "Demat");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, (fileName ?? "Settings") + ".settings.xml");
        }

        private static XDocument Load(string path)
        {
            return File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("settings"));
        }

        private static XElement Find(XDocument doc, string key)
        {
            return doc.Root.Elements("value").FirstOrDefault(e => (string)e.Attribute("key") == key);
        }

        private static string Read(string key, string fileName)
        {
            lock (_lock)
            {
                // Every read reloads and parses the whole file from disk, while the library reads
                // from preferences that Android keeps for the app.
                return Find(Load(GetPath(fileName)), key)?.Value;
            }
        }

        private static bool Write(string key, string value, string fileName)
        {
            lock (_lock)
            {
                string path = GetPath(fileName);
                XDocument doc = Load(path);
                Find(doc, key)?.Remove();
                if (value != null)
                    doc.Root.Add(new XElement("value", new XAttribute("key", key), value));
                doc.Save(path);
                return true;
            }
        }

        private static T Get<T>(string key, T defaultValue, string fileName, Func<string, T> parse)
        {
            string text = Read(key, fileName);
            return text == null ? defaultValue : parse(text);
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Read(key, fileName) ?? defaultValue;
        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => Get(key, defaultValue, fileName, bool.Parse);
        public DateTime GetValueOrDefault(string key, DateTime defaultValue, string fileName = null) => Get(key, defaultValue, fileName, s => DateTime.Parse(s, Inv, DateTimeStyles.RoundtripKind));
        public decimal GetValueOrDefault(string key, decimal defaultValue, string fileName = null) => Get(key, defaultValue, fileName, s => decimal.Parse(s, Inv));
        public double GetValueOrDefault(string key, double defaultValue, string fileName = null) => Get(key, defaultValue, fileName, s => double.Parse(s, Inv));
        public float GetValueOrDefault(string key, float defaultValue, string fileName = null) => Get(key, defaultValue, fileName, s => float.Parse(s, Inv));
        public Guid GetValueOrDefault(string key, Guid defaultValue, string fileName = null) => Get(key, defaultValue, fileName, Guid.Parse);
        public int GetValueOrDefault(string key, int defaultValue, string fileName = null) => Get(key, defaultValue, fileName, s => int.Parse(s, Inv));
        public long GetValueOrDefault(string key, long defaultValue, string fileName = null) => Get(key, defaultValue, fileName, s => long.Parse(s, Inv));

        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Write(key, value, fileName);
        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Write(key, value.ToString(), fileName);
        public bool AddOrUpdateValue(string key, DateTime value, string fileName = null) => Write(key, value.ToString("o", Inv), fileName);
        public bool AddOrUpdateValue(string key, decimal value, string fileName = null) => Write(key, value.ToString(Inv), fileName);
        public bool AddOrUpdateValue(string key, double value, string fileName = null) => Write(key, value.ToString("R", Inv), fileName);
        public bool AddOrUpdateValue(string key, float value, string fileName = null) => Write(key, value.ToString("R", Inv), fileName);
        public bool AddOrUpdateValue(string key, Guid value, string fileName = null) => Write(key, value.ToString(), fileName);
        public bool AddOrUpdateValue(string key, int value, string fileName = null) => Write(key, value.ToString(Inv), fileName);
        public bool AddOrUpdateValue(string key, long value, string fileName = null) => Write(key, value.ToString(Inv), fileName);

        public void Remove(string key, string fileName = null) => Write(key, null, fileName);
    }
}
