/*
 * Manages document files on Android. GetDocument hands out one shared Document per identifier, and
 * DownloadDocumentAsync resolves the URL through GetUrlMethod and downloads the file into a folder
 * under the app's external cache directory. OpenDocumentAsync hands the local file to whichever
 * app handles its MIME type. Documents read LocalDirectory from this service to build their paths,
 * and the constructor purges old files before any Document checks whether its file exists.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Webkit;
using Microsoft.WindowsAzure.MobileServices;
using Java.IO;
using Valderel.Core.Documents;
using Valderel.Core.Exceptions;
using Valderel.Core.Forms.Droid.Networking;
using Valderel.Core.Forms.Properties;
using Valderel.Core.Navigation;
using Valderel.Core.Utils;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Valderel.Core.Forms.Droid.Documents
{
    internal class DocumentServiceAndroid : Valderel.Core.Documents.IDocumentService
    {
        #region Propriétés

        /// <summary>
        /// Guarded by a lock in GetDocument so that concurrent callers asking for the same
        /// identifier get the same instance and see the same State.
        /// </summary>
        private Dictionary<string, IDocument> Cache { get; } = new Dictionary<string, IDocument>();

        private string _localDirectory;
        public string LocalDirectory
        {
            get
            {
                if (_localDirectory == null)
                {
                    // Evaluated on first access and kept; Document paths and the cleanup both use
                    // this folder.
                    _localDirectory = Path.Combine(Application.Context.ExternalCacheDir.AbsolutePath, "Documents");
                }
                return _localDirectory;
            }
        }

        /// <summary>
        /// Must be assigned before a download starts. A null delegate makes the invocation throw
        /// inside the try block, so the download returns false.
        /// </summary>
        public GetUrlDelegate GetUrlMethod { get; set; }

        /// <summary>
        /// Raised with zero counts at the start and with byte counts while data arrives. It is
        /// raised once more at the end, carrying true on success or false on failure.
        /// </summary>
        public event EventHandler<Valderel.Core.Documents.DownloadProgressChangedEventArgs> DownloadProgressChanged;

        #endregion Propriétés

        public DocumentServiceAndroid()
        {
            RemoveUnusedFiles();
        }

        #region Méthodes

        public IDocument GetDocument(string identifier)
        {
            lock(Cache)
            {
                if (!Cache.TryGetValue(identifier, out IDocument document))
                {
                    document = new Document(identifier);
                    Cache.Add(identifier, document);
                }
                return document;
            }
        }

        /// <summary>
        /// Returns false instead of throwing; on any failure the document goes back to NotDownloaded
        /// and listeners get a final event with false.
        /// </summary>
        public async Task<bool> DownloadDocumentAsync(IDocument iDocument)
        {
            // The cast sits outside the try block, so passing an IDocument that GetDocument did
            // not create throws instead of returning false.
            Document document = (Document)iDocument;
            try
            {
                // Téléchargement en cours
                document.State = DocumentState.Downloading ;
                DownloadProgressChanged?.Invoke(this, new Valderel.Core.Documents.DownloadProgressChangedEventArgs(iDocument, 0, 0));
                // Replaces the dashed text that the Downloading state just produced, until byte
                // counts arrive.
                document.StateDescription = FormsResources.RechercheUrlDocumentEnCours;

                // Recherche de l'url du document
                string url = await GetUrlMethod.Invoke(iDocument);

                // Création du répertoire qui va recevoir le document (s'il n'existe pas)
                string directory = Path.GetDirectoryName(document.LocalPath);
                // The target folder must exist before DownloadTask writes the file to LocalPath.
                if (!System.IO.Directory.Exists(directory))
                {
                    System.IO.Directory.CreateDirectory(directory);
                }

                // Téléchargement du fichier
                document.StateDescription = FormsResources.DocumentEnAttenteDeTelechargement;
                DownloadTask downloadTask = new DownloadTask(url, document.LocalPath);
                downloadTask.ProgressChanged += (s, e) =>
                {
                    // TotalBytes is the amount received so far and TotalBytesExpected is the
                    // expected size; they become the two values of the progress text.
                    document.UpdateStateDescription(e.TotalBytes, e.TotalBytesExpected);
                    DownloadProgressChanged?.Invoke(this, new DownloadProgressChangedEventArgs(iDocument, e.TotalBytes, e.TotalBytesExpected));
                };
                // The document is marked Downloaded only after this completes; an exception here
                // skips straight to the catch.
                await downloadTask.ExecuterAsync();

                // Document téléchargé
                document.State = DocumentState.Downloaded;
                DownloadProgressChanged?.Invoke(this, new Valderel.Core.Documents.DownloadProgressChangedEventArgs(iDocument, 0, 0, true));
                return true;
            }
            catch (Exception ex)
            {
                // A BusinessException is not reported, but the document is still reset and the
                // method still returns false.
                if (!(ex is BusinessException))
                {
                    ExceptionLoggerService.Instance.ReportWarning(ex);
                }

                // Téléchargement annulé ou en erreur
                document.State = DocumentState.NotDownloaded;
                DownloadProgressChanged?.Invoke(this, new Valderel.Core.Documents.DownloadProgressChangedEventArgs(iDocument, 0, 0, false));
                return false;
            }
        }

        public async Task<bool> OpenDocumentAsync(IDocument iDocument)
        {
            Document document = (Document)iDocument;

            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(document.LocalPath)), document.MimeType);
            // NewTask is needed because the activity is started from the application context
            // rather than from an Activity.
            intent.SetFlags(ActivityFlags.NewTask);

            try
            {
                Application.Context.StartActivity(intent);
                return true;
            }
            catch (ActivityNotFoundException)
            {
                // ActivityNotFoundException means no installed app handles this MIME type, so the
                // user is told and false is returned.
                await MessageService.Instance.DisplayInfoMessageAsync(FormsResources.ApplicationDocumentNonTrouvee);
                return false;
            }
        }

        private void RemoveUnusedFiles()
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(LocalDirectory);
            if (directoryInfo.Exists)
            {
                // The cutoff is today's midnight minus 15 days. A file created at any time 16 days
                // ago is removed, while one created 14 days ago stays.
                DateTime maxAge = DateTime.Today.AddDays(-15);

                List<string> filenames = new List<string>();
                // Only files directly in the folder are examined. Their paths are collected first
                // and deleted after the loop ends.
                foreach (FileInfo fileInfo in directoryInfo.EnumerateFiles())
                {
                    if (fileInfo.CreationTime < maxAge)
                    {
                        filenames.Add(fileInfo.FullName);
                    }
                }
                filenames.ForEach(f => System.IO.File.Delete(f));
            }
        }

        #endregion Méthodes
    }
}
