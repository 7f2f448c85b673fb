// Stand-in de Mobile Center (paquet non servi ici) : MobileCenter.Start retient la clé et les services démarrés,
// Analytics.TrackEvent garde les événements en mémoire et les écrit sur la trace ; rien n'est envoyé.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.Azure.Mobile
{
    /// <summary>Démarrage des services Mobile Center.</summary>
    public static class MobileCenter
    {
        private static readonly List<Type> _services = new List<Type>();

        public static string AppSecret { get; private set; }

        public static IReadOnlyList<Type> Services => _services;

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            _services.AddRange(services);
            Trace.WriteLine("MobileCenter.Start : " + string.Join(", ", Array.ConvertAll(services, s => s.Name)));
        }
    }
}

namespace Microsoft.Azure.Mobile.Analytics
{
    /// <summary>Événements d'usage, enregistrés en mémoire.</summary>
    public static class Analytics
    {
        private static readonly List<string> _events = new List<string>();

        public static IReadOnlyList<string> Events
        {
            get { lock (_events) return _events.ToArray(); }
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (_events) _events.Add(name);
            Trace.WriteLine("Analytics.TrackEvent : " + name);
        }
    }
}

namespace Microsoft.Azure.Mobile.Crashes
{
    /// <summary>Rapports de plantage : le service n'est que déclaré.</summary>
    public static class Crashes
    {
    }
}
