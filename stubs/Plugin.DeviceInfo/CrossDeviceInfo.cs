// Remplaçant de Xam.Plugin.DeviceInfo (paquet non servi ici) : l'appareil est la machine hôte de la tête Android ;
// l'identifiant est dérivé du nom de la machine, le modèle et la version sont ceux du système.
using System;
using System.Security.Cryptography;
using System.Text;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    /// <summary>Plateformes connues.</summary>
    public enum Platform { Android, iOS, WindowsPhone, Windows, Unknown }

    /// <summary>Types d'appareil.</summary>
    public enum Idiom { Unknown, Phone, Tablet, Desktop }

    /// <summary>Informations sur l'appareil.</summary>
    public interface IDeviceInfo
    {
        string Id { get; }
        string Model { get; }
        string Version { get; }
        Platform Platform { get; }
        Idiom Idiom { get; }
    }
}

namespace Plugin.DeviceInfo
{
    /// <summary>Point d'entrée du plugin d'informations sur l'appareil.</summary>
    public static class CrossDeviceInfo
    {
        private static readonly Lazy<IDeviceInfo> _implementation = new Lazy<IDeviceInfo>(() => new DeviceInfoImplementation());

        public static IDeviceInfo Current => _implementation.Value;
    }

    internal sealed class DeviceInfoImplementation : IDeviceInfo
    {
        public string Id
        {
            get
            {
                using (var sha = SHA1.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                    return BitConverter.ToString(hash, 0, 8).Replace("-", "").ToLowerInvariant();
                }
            }
        }

        public string Model => Environment.MachineName;

        public string Version => Environment.OSVersion.Version.ToString();

        public Platform Platform => Platform.Android;

        public Idiom Idiom => Idiom.Phone;
    }
}
