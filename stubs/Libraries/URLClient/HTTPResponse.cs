// Stands in for URLClient's response: the status code and the body that came back.
using System.Text;

namespace URLClient
{
    public class HTTPResponse
    {
        readonly byte[] content;

        internal HTTPResponse(int statusCode, byte[] content)
        {
            StatusCode = statusCode;
            this.content = content ?? new byte[0];
        }

        public int StatusCode { get; private set; }

        public long ReceivedContentLength { get { return content.Length; } }

        /// <summary>The body as text; a null encoding means UTF-8.</summary>
        public string ContentToString(Encoding encoding)
        {
            return (encoding ?? Encoding.UTF8).GetString(content);
        }
    }
}
