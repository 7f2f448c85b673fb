/*
 * Shows a document's caption and state on a button, and clicking it downloads or opens the
 * document depending on that state. The constructor stores the document, renders it once, then
 * subscribes to clicks, to the document's property changes and to the service's download progress.
 * Both change paths call UpdateButton, which recomputes text, color and enabled state from the
 * document's current state.
 */
using System;
using System.ComponentModel;
using Valderel.Core.Documents;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelDocumentButton : ValderelColorButton
    {
        IDocument Document { get; }

        public ValderelDocumentButton( IDocument document)
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            // The size is the average of the Small and Medium named sizes; for example, 14 and 17
            // give 15.5.
            FontSize = (Device.GetNamedSize(NamedSize.Small, this) + Device.GetNamedSize(NamedSize.Medium, this)) / 2;

            Document = document;

            // UpdateButton reads Document, so it must run after the assignment above.
            UpdateButton();

            Clicked += OnClicked;

            // This subscribes to a service-wide event, so every instance receives progress for all
            // documents; the handlers hold the button weakly so it can still be collected.
            var weakSelf = new WeakReference<ValderelDocumentButton>(this);
            DocumentService.Instance.DownloadProgressChanged += (s, args) => { if (weakSelf.TryGetTarget(out ValderelDocumentButton button)) button.OnDownloadProgressChanged(s, args); };

            Document.PropertyChanged += (s, args) => { if (weakSelf.TryGetTarget(out ValderelDocumentButton button)) button.OnDocumentPropertyChanged(s, args); };

        }

        void OnDocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only StateDescription changes refresh the button; other property changes are
            // ignored.
            if (e.PropertyName == nameof(Document.StateDescription))
                UpdateButton();
        }

        /// <summary>
        /// A click in the Downloading state or any other state does nothing; the awaited service
        /// calls run with no exception handling here.
        /// </summary>
        async void OnClicked(object sender, EventArgs e)
        {
            if (Document.State == DocumentState.NotDownloaded)
                await DocumentService.Instance.DownloadDocumentAsync(Document);
            else if (Document.State == DocumentState.Downloaded)
                await DocumentService.Instance.OpenDocumentAsync(Document);

        }

        void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // The service raises progress for every document, so a reference comparison keeps only
            // this button's document.
            if (e.Document == Document)
                UpdateButton();
        }

        void UpdateButton()
        {
            Text = $"{ Document.Caption} ({ Document.StateDescription})";
            // Downloading disables the button so a second click cannot start another download; any
            // state not listed keeps the previous enabled flag and color.
            switch (Document.State)
            {
                case DocumentState.Downloaded:
                    IsEnabled = true;
                    TextColor = Color.Default;
                    break;
                case DocumentState.Downloading:
                    IsEnabled = false;
                    TextColor = Color.Blue;
                    break;
                case DocumentState.NotDownloaded:
                    IsEnabled = true;
                    TextColor = Color.Gray;
                    break;

            }

           
        }
    }
}
