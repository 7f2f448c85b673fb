// Stand-in de Plugin.Permissions (paquet non servi ici) : garde le résultat de chaque permission que l'activité reçoit.
using System;
using System.Collections.Generic;
using Android.Content.PM;

namespace Plugin.Permissions
{
    /// <summary>Permissions de l'application.</summary>
    public class PermissionsImplementation
    {
        private static readonly Lazy<PermissionsImplementation> _current = new Lazy<PermissionsImplementation>(() => new PermissionsImplementation());
        private readonly Dictionary<string, Permission> _results = new Dictionary<string, Permission>();

        public static PermissionsImplementation Current => _current.Value;

        /// <summary>Résultat des demandes reçu par l'activité.</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            lock (_results)
                for (var i = 0; i < permissions.Length && i < grantResults.Length; i++)
                    _results[permissions[i]] = grantResults[i];
        }
    }
}
