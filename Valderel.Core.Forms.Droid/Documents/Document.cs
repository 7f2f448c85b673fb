/*
 * Represents one downloadable file on Android. Its local path is the service's directory plus the
 * identifier, and its MIME type comes from the caption's extension. Its State drives a localized
 * StateDescription that bindings observe through ObservableObject change notifications.
 * DocumentServiceAndroid creates these objects in GetDocument, changes State during downloads and
 * passes byte counts to UpdateStateDescription.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Webkit;
using Microsoft.WindowsAzure.MobileServices;
using Java.IO;
using Valderel.Core.Forms.Properties;
using Valderel.Core.Utils;
using System.ComponentModel;
using System.IO;
using GalaSoft.MvvmLight;

namespace Valderel.Core.Forms.Droid.Documents
{
    internal class Document : ObservableObject, Valderel.Core.Documents.IDocument, INotifyPropertyChanged
    {
        #region Propriétés

        public string Caption { get; set; }

        public string Identifier { get; }

        private string _localPath;
        public string LocalPath
        {
            get
            {
                if (_localPath == null)
                {
                    // Computed on first read and then kept. The cast requires
                    // DocumentService.Instance to be a DocumentServiceAndroid; otherwise reading
                    // the path throws InvalidCastException.
                    _localPath = System.IO.Path.Combine((((DocumentServiceAndroid)Valderel.Core.Documents.DocumentService.Instance).LocalDirectory), Identifier);
                }
                return _localPath;
            }
        }

        public string MimeType
        {
            get
            {
                string mimeType = null;

                // Example: a caption of report.pdf gives .pdf, the dot is stripped to pdf, and the
                // Android MIME map is queried with that. A null caption gives a null extension, so
                // the result stays null.
                string extension = System.IO.Path.GetExtension(Caption);
                if (extension != null)
                {
                    if (extension.StartsWith("."))
                    {
                        extension = extension.Substring(1);
                    }
                    mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
                }
                return mimeType;
            }
        }

        private Valderel.Core.Documents.DocumentState _state;
        public Valderel.Core.Documents.DocumentState State
        {
            get
            {
                return _state;
            }
            set
            {
                // Set returns true only when the value really changes, so assigning the same state
                // again leaves StateDescription untouched. A real change rebuilds the text with
                // the default byte counts.
                if (Set(ref _state, value))
                {
                    UpdateStateDescription();
                }
            }
        }

        /// <summary>
        /// Starts on the not-downloaded text, so a document whose file is absent shows a
        /// description without any State assignment.
        /// </summary>
        private string _stateDescription = FormsResources.DocumentNonTelecharge;
        public string StateDescription
        {
            get => _stateDescription;
            set => Set(ref _stateDescription, value);
        }

        #endregion

        /// <summary>
        /// A file already present in the cache makes the document Downloaded at once, with no
        /// download.
        /// </summary>
        public Document(string identifier)
        {
            Identifier = identifier;

            // Si le document est déjà téléchargé, on le note comme disponible dans l'état de l'objet
            using (Java.IO.File localFile = new Java.IO.File(LocalPath))
                if (localFile.Exists())
                {
                    State = Valderel.Core.Documents.DocumentState.Downloaded;
                }
        }

        /// <summary>
        /// With the defaults (0, -1), a Downloading document shows dashes for both sizes. With (0,
        /// 2048) the total is positive, so both values go through FormatFileSize.
        /// </summary>
        public void UpdateStateDescription(long bytes = 0, long totalBytes = -1)
        {
            if (State == Valderel.Core.Documents.DocumentState.NotDownloaded)
            {
                StateDescription = FormsResources.DocumentNonTelecharge;
            }
            else if (State == Valderel.Core.Documents.DocumentState.Downloaded)
            {
                StateDescription = FormsResources.DocumentTelecharge;
            }
            else if (State == Valderel.Core.Documents.DocumentState.Downloading)
            {
                if (bytes <= 0 && totalBytes <= 0)
                {
                    StateDescription = string.Format(FormsResources.DocumentEnTelechargement, "-", "-");
                }
                else
                {
                    StateDescription = string.Format(FormsResources.DocumentEnTelechargement, StringUtils.FormatFileSize(bytes), StringUtils.FormatFileSize(totalBytes));
                }
            }
        }
    }
}
