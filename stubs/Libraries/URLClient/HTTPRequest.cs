// Stands in for URLClient, the game's HTTP client library: the request that ConnectionHandler
// builds (URL, method, headers, body). HTTPClient sends it with System.Net.Http.
using System.Collections.Generic;
using System.Text;

namespace URLClient
{
    public class HTTPRequest
    {
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public HTTPRequest(string url)
        {
            this.url = url;
            method = "Get";
        }

        public string url { get; private set; }

        /// <summary>The HTTP method by name, in any case ("Get", "Post").</summary>
        public string method { get; set; }

        internal IEnumerable<KeyValuePair<string, string>> Headers { get { return headers; } }

        internal byte[] Content { get; private set; }

        internal string ContentType { get; private set; }

        public void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        /// <summary>Sets the body; a null encoding means UTF-8, a null content type leaves it to the headers.</summary>
        public void SetContentString(string content, Encoding encoding, string contentType)
        {
            Content = content == null ? null : (encoding ?? Encoding.UTF8).GetBytes(content);
            ContentType = contentType;
        }
    }
}
