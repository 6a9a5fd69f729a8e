// Stands in for URLClient's client: sends one request with System.Net.Http, and reports either a
// response (any HTTP status) or an error code when no response came.
using System;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace URLClient
{
    public class HTTPClient : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        readonly HTTPRequest request;
        readonly TimeSpan timeout;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        Task task;
        volatile bool isDone;

        static HTTPClient()
        {
            DefaultConnectionTimeout = 15f;
        }

        public HTTPClient(HTTPRequest request)
        {
            this.request = request;
            timeout = TimeSpan.FromSeconds(DefaultConnectionTimeout);
        }

        public HTTPClient(string url) : this(new HTTPRequest(url))
        {
        }

        /// <summary>Seconds a request may take, read when a client is made.</summary>
        public static float DefaultConnectionTimeout { get; set; }

        public bool IsDone { get { return isDone; } }

        /// <summary>Set when an answer came, whatever its status; null otherwise.</summary>
        public HTTPResponse Response { get; private set; }

        /// <summary>Set when no answer came; null otherwise.</summary>
        public HTTPError Error { get; private set; }

        /// <summary>Sends the request; later calls do nothing.</summary>
        public void Start()
        {
            if (task == null) task = SendAsync();
        }

        /// <summary>A coroutine that starts the request if needed and ends when it is done.</summary>
        public IEnumerator WaitUntilDone()
        {
            Start();
            while (!isDone) yield return null;
        }

        public void Dispose()
        {
            cancel.Cancel();
        }

        async Task SendAsync()
        {
            try
            {
                using (var message = CreateMessage())
                using (var timer = CancellationTokenSource.CreateLinkedTokenSource(cancel.Token))
                {
                    timer.CancelAfter(timeout);
                    try
                    {
                        using (var answer = await http.SendAsync(message, timer.Token).ConfigureAwait(false))
                        {
                            byte[] body = await answer.Content.ReadAsByteArrayAsync(timer.Token).ConfigureAwait(false);
                            Response = new HTTPResponse((int)answer.StatusCode, body);
                        }
                    }
                    catch (OperationCanceledException) when (!cancel.IsCancellationRequested)
                    {
                        Error = new HTTPError(HTTPError.TimedOut, "no response within " + timeout.TotalSeconds + " s");
                    }
                }
            }
            catch (Exception e)
            {
                Error = new HTTPError(CodeOf(e), e.Message);
            }
            finally
            {
                isDone = true;
            }
        }

        HttpRequestMessage CreateMessage()
        {
            string url = request.url;
            if (url != null && !url.Contains("://")) url = "http://" + url;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                throw new UriFormatException("not an absolute URL: " + request.url);

            var message = new HttpRequestMessage(new HttpMethod(request.method.ToUpperInvariant()), uri);
            if (request.Content != null && (request.Content.Length > 0 || message.Method != HttpMethod.Get))
                message.Content = new ByteArrayContent(request.Content);

            foreach (var header in request.Headers)
            {
                // The body's length is counted by the client; the other body headers go on the content.
                if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                if (message.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
                if (message.Content != null) message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            if (message.Content != null && request.ContentType != null)
                message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(request.ContentType);
            return message;
        }

        static long CodeOf(Exception e)
        {
            if (e is UriFormatException || e is ArgumentException) return HTTPError.BadUrl;
            var socket = e.InnerException as SocketException;
            if (socket != null)
            {
                switch (socket.SocketErrorCode)
                {
                    case SocketError.HostNotFound:
                    case SocketError.TryAgain:
                    case SocketError.NoData:
                    case SocketError.NetworkDown:
                    case SocketError.NetworkUnreachable:
                    case SocketError.HostUnreachable:
                        return HTTPError.NotConnectedToInternet;
                    case SocketError.TimedOut:
                        return HTTPError.TimedOut;
                    default:
                        return HTTPError.CannotConnectToHost;
                }
            }
            return e is HttpRequestException ? HTTPError.CannotConnectToHost : HTTPError.Unknown;
        }
    }
}
