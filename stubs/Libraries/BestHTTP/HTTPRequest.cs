// Stands in for the BestHTTP client's request, with the members ConnectionHandler names on its
// (never selected) BestHTTP path: it sends with System.Net.Http and hands the answer to the
// callback, on a worker thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }

    /// <summary>An answer came; the game's callback reads nothing of it.</summary>
    public class HTTPResponse
    {
        internal HTTPResponse()
        {
        }
    }

    public class HTTPRequest
    {
        static readonly HttpClient http = new HttpClient();

        readonly Uri uri;
        readonly HTTPMethods method;
        readonly Action<HTTPRequest, HTTPResponse> callback;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public HTTPRequest(Uri uri, HTTPMethods method, Action<HTTPRequest, HTTPResponse> callback)
        {
            this.uri = uri;
            this.method = method;
            this.callback = callback;
            ConnectTimeout = TimeSpan.FromSeconds(20);
        }

        public byte[] RawData { get; set; }

        /// <summary>How long the whole request may take.</summary>
        public TimeSpan ConnectTimeout { get; set; }

        public void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        /// <summary>Sends the request; the callback gets the response, or null when none came.</summary>
        public void Send()
        {
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    var message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
                    if (RawData != null) message.Content = new ByteArrayContent(RawData);
                    foreach (var header in headers)
                    {
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    using (var timeout = new System.Threading.CancellationTokenSource(ConnectTimeout))
                    using (await http.SendAsync(message, timeout.Token))
                    {
                        response = new HTTPResponse();
                    }
                }
                catch (Exception)
                {
                }
                if (callback != null) callback(this, response);
            });
        }
    }
}
