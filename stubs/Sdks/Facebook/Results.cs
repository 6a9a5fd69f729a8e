// Stands in for the Facebook SDK's (Facebook.Unity) result types: what a call hands back to its
// callback.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public delegate void HideUnityDelegate(bool isUnityShown);

    /// <summary>
    /// The SDK's HttpMethod also has DELETE; this stub has only GET and POST.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST
    }

    /// <summary>
    /// The SDK's IResult also gives ResultDictionary and ErrorDictionary; this stub gives only the
    /// raw text.
    /// </summary>
    public interface IResult
    {
        /// <summary>Null when the call succeeded.</summary>
        string Error { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAccessTokenRefreshResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
    }

    /// <summary>The signed-in user's token.</summary>
    public class AccessToken
    {
        internal AccessToken(string userId, string tokenString, IEnumerable<string> permissions)
        {
            UserId = userId;
            TokenString = tokenString;
            Permissions = permissions;
        }

        /// <summary>Null while nobody is logged in.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }

        public string TokenString { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }
    }

    class Result : ILoginResult, IGraphResult, IAppInviteResult, IAppRequestResult, IShareResult,
        IAccessTokenRefreshResult, IPayResult
    {
        public Result(string rawResult, string error = null, bool cancelled = false)
        {
            RawResult = rawResult;
            Error = error;
            Cancelled = cancelled;
            AccessToken = AccessToken.CurrentAccessToken;
        }

        public string Error { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled { get; private set; }

        public AccessToken AccessToken { get; private set; }

        public override string ToString()
        {
            return Error != null ? "error: " + Error : (Cancelled ? "cancelled: " : "") + RawResult;
        }
    }
}
