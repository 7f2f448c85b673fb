// Remplaçant de Xamarin.Insights (paquet non servi ici) : enregistre identités, rapports d'erreur et événements
// en mémoire, écrit chacun sur la console ; la purge vide les rapports en attente si la transmission est permise.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin
{
    /// <summary>Rapports d'erreurs et suivi d'événements.</summary>
    public static class Insights
    {
        /// <summary>Gravité d'un rapport.</summary>
        public enum Severity { Warning, Error, Critical }

        /// <summary>Clé d'API du mode débogage.</summary>
        public const string DebugModeKey = "Xamarin.Insights.DebugModeKey";

        private static readonly List<string> _pending = new List<string>();

        /// <summary>Événements suivis, dans l'ordre.</summary>
        public static List<string> Events { get; } = new List<string>();

        /// <summary>Rapports pas encore transmis.</summary>
        public static IReadOnlyList<string> PendingReports { get { lock (_pending) return _pending.ToList(); } }

        public static bool IsInitialized { get; private set; }

        public static bool DisableDataTransmission { get; set; }

        public static bool ForceDataTransmission { get; set; }

        /// <summary>Identifiant de l'utilisateur courant.</summary>
        public static string UserId { get; private set; }

        public static void Initialize(string apiKey, object context, bool startCrashReporting = true)
        {
            IsInitialized = true;
        }

        public static void Identify(string uid, IDictionary<string, string> table)
        {
            UserId = uid;
        }

        public static void Report(Exception exception, Severity warningLevel = Severity.Warning)
        {
            string line = $"Insights {warningLevel}: {exception}";
            Console.WriteLine(line);
            lock (_pending)
                _pending.Add(line);
        }

        public static void Track(string trackIdentifier, string key, string value)
        {
            Track(trackIdentifier, new Dictionary<string, string> { { key, value } });
        }

        public static void Track(string trackIdentifier, IDictionary<string, string> table = null)
        {
            string line = trackIdentifier + (table == null ? string.Empty : " " + string.Join(", ", table.Select(p => p.Key + "=" + p.Value)));
            Console.WriteLine("Insights event: " + line);
            lock (Events)
                Events.Add(line);
        }

        /// <summary>Transmet (vide) les rapports en attente, sauf si la transmission est coupée.</summary>
        public static Task PurgePendingCrashReports()
        {
            if (!DisableDataTransmission || ForceDataTransmission)
            {
                lock (_pending)
                    _pending.Clear();
            }
            return Task.CompletedTask;
        }
    }
}
