// Stand-in de NGraphics (paquet non servi ici) : la plateforme de dessin courante ; aucun membre n'en est appelé.
namespace NGraphics
{
    /// <summary>Plateforme de dessin.</summary>
    public interface IPlatform
    {
        string Name { get; }
    }

    /// <summary>Plateformes connues.</summary>
    public static class Platforms
    {
        private static readonly IPlatform _current = new AndroidPlatform();

        /// <summary>Plateforme de l'appareil.</summary>
        public static IPlatform Current => _current;

        private sealed class AndroidPlatform : IPlatform
        {
            public string Name => "Android";
        }
    }
}
