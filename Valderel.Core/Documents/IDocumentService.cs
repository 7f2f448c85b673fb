/*
 * Looks up documents by identifier, downloads and opens them, and reports download progress. It
 * also holds a replaceable delegate that produces a document's URL asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace Valderel.Core.Documents
{
    public delegate Task<string> GetUrlDelegate(IDocument document);

    public interface IDocumentService
    {
        event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;

        GetUrlDelegate GetUrlMethod { get; set; }

        IDocument GetDocument(string identifier);
        Task<bool> DownloadDocumentAsync(IDocument document);
        Task<bool> OpenDocumentAsync(IDocument document);
    }
}
