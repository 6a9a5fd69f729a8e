// Stands in for URLClient's error: why a request got no response, as a code the caller
// switches on (13: no internet, 15: timed out).
namespace URLClient
{
    public class HTTPError
    {
        /// <summary>Neither the request nor the response fit another code.</summary>
        public const long Unknown = 1;

        /// <summary>The host was found but did not accept the connection.</summary>
        public const long CannotConnectToHost = 4;

        /// <summary>The URL is not one the client can send to.</summary>
        public const long BadUrl = 5;

        /// <summary>The network or the host's name could not be reached.</summary>
        public const long NotConnectedToInternet = 13;

        /// <summary>No complete response came within the connection timeout.</summary>
        public const long TimedOut = 15;

        internal HTTPError(long code, string message)
        {
            Code = code;
            Message = message;
        }

        public long Code { get; private set; }

        public string Message { get; private set; }

        public override string ToString()
        {
            return "HTTPError " + Code + ": " + Message;
        }
    }
}
