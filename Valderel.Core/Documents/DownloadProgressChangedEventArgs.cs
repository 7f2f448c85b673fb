/*
 * Read-only event data for a document download: the bytes received so far, the bytes expected, and
 * an optional Result.
 */
using System;

namespace Valderel.Core.Documents {
    public class DownloadProgressChangedEventArgs : EventArgs {
        public IDocument Document { get; }

        public long TotalBytes { get; }

        public long TotalBytesExpected { get; }

        public bool? Result { get; }

        /// <summary>
        /// Result defaults to null, so a caller reporting plain progress can leave it out and pass
        /// a value only when it has one.
        /// </summary>
        public DownloadProgressChangedEventArgs(IDocument document, long totalBytes, long totalBytesExpected, bool? result = null) {
            Document = document;
            TotalBytes = totalBytes;
            TotalBytesExpected = totalBytesExpected;
            Result = result;
        }
    }
}
