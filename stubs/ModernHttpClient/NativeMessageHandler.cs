// Stand-in de ModernHttpClient (paquet non servi ici) : HttpClientHandler qui rend compte de la lecture de chaque réponse.
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    /// <summary>Progression : octets lus à l'instant, total lu, total attendu.</summary>
    public delegate void ProgressDelegate(long bytes, long totalBytes, long totalBytesExpected);

    /// <summary>Gestionnaire HTTP ; la progression de la réponse d'une requête enregistrée est rapportée.</summary>
    public class NativeMessageHandler : HttpClientHandler
    {
        private readonly ConcurrentDictionary<HttpRequestMessage, ProgressDelegate> _callbacks = new ConcurrentDictionary<HttpRequestMessage, ProgressDelegate>();

        public void RegisterForProgress(HttpRequestMessage request, ProgressDelegate callback)
        {
            _callbacks[request] = callback;
        }

        /// <summary>
        /// Requests go through the managed HttpClientHandler stack here, not through the native
        /// platform networking that ModernHttpClient uses. Only the progress reporting is added on
        /// top, and only for a request registered before it is sent.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            if (_callbacks.TryRemove(request, out var callback))
            {
                var content = response.Content;
                var stream = await content.ReadAsStreamAsync().ConfigureAwait(false);
                var progress = new StreamContent(new ProgressStream(stream, content.Headers.ContentLength ?? -1, callback));
                foreach (var header in content.Headers)
                    progress.Headers.TryAddWithoutValidation(header.Key, header.Value);
                response.Content = progress;
            }
            return response;
        }

        private sealed class ProgressStream : Stream
        {
            private readonly Stream _inner;
            private readonly long _expected;
            private readonly ProgressDelegate _callback;
            private long _total;

            public ProgressStream(Stream inner, long expected, ProgressDelegate callback)
            {
                _inner = inner;
                _expected = expected;
                _callback = callback;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                var read = _inner.Read(buffer, offset, count);
                _total += read;
                _callback(read, _total, _expected);
                return read;
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            public override long Length => _expected;
            public override long Position { get => _total; set => throw new System.NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new System.NotSupportedException();
            public override void SetLength(long value) => throw new System.NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new System.NotSupportedException();

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    _inner.Dispose();
                base.Dispose(disposing);
            }
        }
    }
}
