// Remplaçant de Plugin.Media (paquet non servi ici) : l'appareil photo et la galerie sont le dossier nommé par
// DEMAT_MEDIA (par défaut DEMAT_DATA/Media) ; une photo prise ou choisie est l'image la plus récente de ce dossier.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    /// <summary>Taille de la photo rendue.</summary>
    public enum PhotoSize { Small, Medium, Large, Full, Custom }

    /// <summary>Options de choix d'une photo.</summary>
    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
    }

    /// <summary>Options de prise d'une photo.</summary>
    public class StoreCameraMediaOptions : PickMediaOptions
    {
    }

    /// <summary>Fichier de photo.</summary>
    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }

    /// <summary>Accès à l'appareil photo et à la galerie.</summary>
    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    /// <summary>Accès au service photo.</summary>
    public static class CrossMedia
    {
        private static readonly Lazy<IMedia> _current = new Lazy<IMedia>(() => new FolderMedia());

        public static IMedia Current => _current.Value;
    }

    /// <summary>Appareil photo tenu par un dossier d'images.</summary>
    internal class FolderMedia : IMedia
    {
        private static readonly string[] Extensions = { ".jpg", ".jpeg", ".png" };

        private static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("DEMAT_MEDIA");
                if (string.IsNullOrEmpty(folder))
                {
                    string data = Environment.GetEnvironmentVariable("DEMAT_DATA");
                    folder = Path.Combine(string.IsNullOrEmpty(data) ? Path.Combine(Path.GetTempPath(), "Demat") : data, "Media");
                }
                return folder;
            }
        }

        public Task<bool> Initialize() => Task.FromResult(true);

        public bool IsCameraAvailable => Directory.Exists(Folder);

        public bool IsPickPhotoSupported => Directory.Exists(Folder);

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(Latest());

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Latest());

        /// <summary>Image la plus récente du dossier, ou null (prise annulée) s'il n'y en a pas.</summary>
        private static MediaFile Latest()
        {
            if (!Directory.Exists(Folder))
                return null;
            string path = Directory.GetFiles(Folder)
                .Where(f => Extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderByDescending(File.GetLastWriteTimeUtc)
                .FirstOrDefault();
            return path == null ? null : new MediaFile(path);
        }
    }
}
