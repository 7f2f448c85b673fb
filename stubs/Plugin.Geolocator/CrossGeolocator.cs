// Remplaçant de Plugin.Geolocator (paquet non servi ici) : le GPS de l'appareil est le réglage DEMAT_POSITION
// ("latitude;longitude", point décimal) ; sans lui la géolocalisation n'est pas disponible.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    /// <summary>Position géographique.</summary>
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    /// <summary>Service de géolocalisation.</summary>
    public interface IGeolocator
    {
        bool IsGeolocationAvailable { get; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }
}

namespace Plugin.Geolocator
{
    /// <summary>Accès au service de géolocalisation.</summary>
    public static class CrossGeolocator
    {
        private static readonly Lazy<IGeolocator> _current = new Lazy<IGeolocator>(() => new SettingGeolocator());

        public static IGeolocator Current => _current.Value;
    }

    /// <summary>Géolocalisation tirée du réglage DEMAT_POSITION.</summary>
    internal class SettingGeolocator : IGeolocator
    {
        private static string[] Parts => (Environment.GetEnvironmentVariable("DEMAT_POSITION") ?? string.Empty).Split(';');

        public bool IsGeolocationAvailable => Parts.Length == 2;

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            string[] parts = Parts;
            if (parts.Length != 2)
                throw new InvalidOperationException("Geolocation not available");
            return Task.FromResult(new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture),
                Timestamp = DateTimeOffset.Now
            });
        }
    }
}
