// Remplaçant de XLabs.Platform (paquet non servi ici) : appareil et écran, membres appelés seulement.
namespace XLabs.Platform.Device
{
    /// <summary>Écran de l'appareil.</summary>
    public interface IDisplay
    {
        /// <summary>Largeur en pixels.</summary>
        int Width { get; }

        /// <summary>Hauteur en pixels.</summary>
        int Height { get; }

        /// <summary>Pixels par unité indépendante.</summary>
        double Scale { get; }
    }

    /// <summary>Appareil.</summary>
    public interface IDevice
    {
        IDisplay Display { get; }
    }
}
