namespace Valderel.Core.Forms.Droid.Networking
{
    using System;
    using System.Net.Http;
#if __ANDROID__
    using Android.OS;
    using Java.Net;
#endif
    using Valderel.Core.Async;
    using Valderel.Core.Exceptions;
    using Valderel.Core.Utils;

    using System.IO;
    using System.Threading.Tasks;

    using ModernHttpClient;

    public class DownloadTask : GalaSoft.MvvmLight.ObservableObject, IAsyncTask
    {
        /// <summary>
        /// The _is indeterminate.
        /// </summary>
        private bool _isIndeterminate = true;

        /// <summary>
        /// The _description.
        /// </summary>
        private string _description = string.Empty;

        private double _progressValue;

        public DownloadTask(string urlToDownload, string destination)
        {
            this.IsIndeterminate = true;
            this.IsForeground = true;

            this.Description =
                string.Format(
                    Properties.FormsResources.AvancementTelechargement,
                    "0",
                    "?");

            this.UrlToDownload = urlToDownload;
            this.Destination = destination;
        }

        public bool IsBusy
            =>
                true;

        public bool IsForeground { get; private set; }

        public bool IsForegroundAndBusy => this.IsForeground && this.IsBusy;

        /// <summary>
        /// Gets a value indicating whether is indeterminate.
        /// </summary>
        public bool IsIndeterminate
        {
            get
            {
                return this._isIndeterminate;
            }

            private set
            {
                this.Set(ref this._isIndeterminate, value, "IsIndeterminate");
            }
        }

        public string Description
        {
            get
            {
                return this._description;
            }

            private set
            {
                this.Set(ref this._description, value, "Description");
            }
        }

        public double ProgressValue
        {
            get
            {
                return this._progressValue;
            }

            private set
            {
                if (this.Set(ref this._progressValue, value, "ProgressValue")
                    && this._progressValue >= 0)
                {
                    this.IsIndeterminate = false;
                }
            }
        }

        public string UrlToDownload { get; private set; }

        public string Destination { get; private set; }

        /// <summary>
        /// The download lock.
        /// </summary>
        private static AsyncLock DownloadLock = new AsyncLock(true);

        public event EventHandler<DownloadTaskProgressChangedEventArgs> ProgressChanged;

        public async Task ExecuterAsync()
        {
            using (var releaser = await DownloadLock.LockAsync())
            {
#pragma warning disable SA1312 // Variable names must begin with lower-case letter
#pragma warning disable SA1305 // Field names must not use Hungarian notation
                using (var messageHandler = new NativeMessageHandler())
                using (var client = new HttpClient(messageHandler))
#pragma warning restore SA1305 // Field names must not use Hungarian notation
#pragma warning restore SA1312 // Variable names must begin with lower-case letter
                {
                    client.Timeout = new TimeSpan(0, 5, 0); // Timeout à 5 minutes
                    using (var request = new HttpRequestMessage(HttpMethod.Get, this.UrlToDownload))
                    {
                        messageHandler.RegisterForProgress(request, this.HandleDownloadProgress);

                        var response = await client.SendAsync(request).ConfigureAwait(false);

                        if (response.IsSuccessStatusCode)
                        {
                            try
                            {
                                // Copie en local
                                using (var contentStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                                using (var fileStream = new FileStream(this.Destination, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                                {
                                    await contentStream.CopyToAsync(fileStream);
                                }
                            }
                            catch (ProtocolException ex)
                            {
                                throw new BusinessException(ex.Message, ex, false);
                            }
                        }
                        else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                        {
                            throw new BusinessException(Properties.FormsResources.ErreurDocumentInexistant, null, true);
                        }
                        else
                        {
                            throw new Exception(Properties.FormsResources.ErreurTelechargementDocument);
                        }
                    }
                }
            }
        }

        private void HandleDownloadProgress(long bytes, long totalBytes, long totalBytesExpected)
        {
            double progressValue = totalBytes * 1.0 / totalBytesExpected;
            if (progressValue > this.ProgressValue + 0.01)
            {
                var handler = new Handler(Looper.MainLooper);
                handler.Post(() =>
                {
                    this.ProgressChanged?.Invoke(
                        this,
                        new DownloadTaskProgressChangedEventArgs(totalBytes, totalBytesExpected));
                    this.ProgressValue = progressValue;
                    this.Description =
                        string.Format(
                            Properties.FormsResources.AvancementTelechargement,
                            StringUtils.FormatFileSize(totalBytes),
                            StringUtils.FormatFileSize(totalBytesExpected));
                });
            }
        }
    }
}
