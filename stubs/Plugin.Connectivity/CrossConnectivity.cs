// Remplaçant de Xam.Plugin.Connectivity (paquet non servi ici) : IsConnected est vrai quand une interface réseau de la
// machine est active (la boucle locale comprise, le serveur de remplacement écoutant sur 127.0.0.1).
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>Accès à l'état de la connexion.</summary>
    public interface IConnectivity : IDisposable
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    /// <summary>Point d'entrée du plugin de connectivité.</summary>
    public static class CrossConnectivity
    {
        private static readonly Lazy<IConnectivity> _implementation = new Lazy<IConnectivity>(() => new ConnectivityImplementation());

        public static bool IsSupported => true;

        public static IConnectivity Current => _implementation.Value;
    }

    internal sealed class ConnectivityImplementation : IConnectivity
    {
        public bool IsConnected
        {
            get { return NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up); }
        }

        public void Dispose()
        {
        }
    }
}
