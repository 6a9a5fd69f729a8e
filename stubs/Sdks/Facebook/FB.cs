// Stands in for the Facebook SDK (Facebook.Unity.FB): no network. Init succeeds, and logging in
// signs in the local user whom the settings SOCIAL_USER_ID and SOCIAL_USER_NAME (environment)
// name, "local-player" and "Player" when they are unset. Graph calls answer from what the game
// and the settings give (the user's id and name, the granted permissions); there are no friends
// and no pictures. App invites are kept in FB.Mobile.SentInvites. Payments answer unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>An app invite as the stand-in got it: who sent it, the app link and the preview image.</summary>
    public class AppInviteSent
    {
        public AppInviteSent(string fromUserId, Uri appLinkUrl, Uri previewImageUrl)
        {
            FromUserId = fromUserId;
            AppLinkUrl = appLinkUrl;
            PreviewImageUrl = previewImageUrl;
        }

        public string FromUserId { get; private set; }

        public Uri AppLinkUrl { get; private set; }

        public Uri PreviewImageUrl { get; private set; }
    }

    public static class FB
    {
        static int postCount;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>The app id the game was set up with; this stand-in has none.</summary>
        public static string AppId { get { return string.Empty; } }

        public static void Init(Action onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Answers "/me" (or "/&lt;own id&gt;") with the local user's id and name,
        /// ".../permissions" with the granted permissions, "me/photos" posts with a new id; any
        /// other query, such as another user or a picture, with an error.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData = null)
        {
            callback(Graph(query, method));
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            if (!IsLoggedIn)
            {
                callback(new Result(null, "not logged in"));
                return;
            }
            callback(new Result("{\"postId\":\"" + NewPostId() + "\"}"));
        }

        public static class Mobile
        {
            /// <summary>
            /// The invite dialog completes at once (there are no friends to pick in it); the
            /// invite is kept in SentInvites.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                if (!IsLoggedIn)
                {
                    callback(new Result(null, "not logged in"));
                    return;
                }
                SentInvites.Add(new AppInviteSent(AccessToken.CurrentAccessToken.UserId, appLinkUrl, previewImageUrl));
                callback(new Result("{\"didComplete\":true}"));
            }

            /// <summary>The invites sent so far, oldest first (for tests to see; nothing clears it).</summary>
            public static readonly List<AppInviteSent> SentInvites = new List<AppInviteSent>();

            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
            {
                callback(IsLoggedIn ? new Result("{}") : new Result(null, "not logged in"));
            }
        }

        public static class Canvas
        {
            /// <summary>Payments are not available: the result is an error and nothing is paid.</summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                if (callback != null) callback(new Result(null, "payments are not available"));
            }
        }

        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string userId = Setting("SOCIAL_USER_ID", "local-player");
            var granted = new List<string>();
            if (AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.UserId == userId)
                granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
            foreach (var p in permissions ?? Enumerable.Empty<string>())
            {
                if (!granted.Contains(p)) granted.Add(p);
            }
            AccessToken.CurrentAccessToken = new AccessToken(userId, "local-token-" + userId, granted);
            callback(new Result("{\"user_id\":" + Json(userId) + ",\"granted_permissions\":" + Json(granted) + "}"));
        }

        static Result Graph(string query, HttpMethod method)
        {
            var token = AccessToken.CurrentAccessToken;
            if (token == null) return new Result(null, "not logged in");

            string path = (query ?? string.Empty).Split('?')[0].Trim('/');
            string[] parts = path.Split('/');
            bool self = parts[0] == "me" || parts[0] == token.UserId;
            if (!self) return new Result(null, "unknown object: " + parts[0]);

            if (parts.Length == 1 && method == HttpMethod.GET)
            {
                string name = Setting("SOCIAL_USER_NAME", "Player");
                return new Result("{\"id\":" + Json(token.UserId) + ",\"name\":" + Json(name) + "}");
            }
            if (parts.Length == 2 && parts[1] == "permissions" && method == HttpMethod.GET)
            {
                var data = token.Permissions.Select(p => "{\"permission\":" + Json(p) + ",\"status\":\"granted\"}");
                return new Result("{\"data\":[" + string.Join(",", data) + "]}");
            }
            if (parts.Length == 2 && parts[1] == "photos" && method == HttpMethod.POST)
            {
                if (!token.Permissions.Contains("publish_actions")) return new Result(null, "publish_actions not granted");
                return new Result("{\"id\":\"" + NewPostId() + "\"}");
            }
            return new Result(null, "not available: " + method + " " + query);
        }

        static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        static string NewPostId()
        {
            return AccessToken.CurrentAccessToken.UserId + "_" + (++postCount);
        }

        static string Json(IEnumerable<string> values)
        {
            return "[" + string.Join(",", values.Select(Json)) + "]";
        }

        static string Json(string value)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in value)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }
}
