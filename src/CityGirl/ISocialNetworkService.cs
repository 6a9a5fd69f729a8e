/*
 * Social network abstraction together with the data it shares: a serializable record for a new
 * social player and a login outcome enum. The interface covers initialization, login and logout,
 * friend lists, publishing and photo posting. It returns photo and user-detail requests as RSG
 * promises and offers permission checks. Events report a verified login and the bool result of a
 * publish-permission login.
 */
namespace TabTale.CityGirl {
    using RSG;
    using System;
    using UnityEngine;

    [Serializable]
    public struct NewSocialPlayerData {
        public string id;
        public string name;
        public int level;
        public SocialStateData.Network socialType;
    }

    public enum SocialLoginResult {
        Connected,
        Failed,
        Disconnected
    }

    /// <summary>
    /// Social network service defines API for game to interact with any social network.
    /// </summary>
    public interface ISocialNetworkService {
        event Action LoginAndVerifiedEvent;

        event Action<bool> LoginWithPublishPermissionResultEvent;

        void Init();

        /// <summary>
        /// The scope defaults to null, so callers may omit it.
        /// </summary>
        void Login(string scope = null);

        void Logout();

        void GetFriendList();

        void Publish();

        void PostPhoto(Texture2D tex);

        /// <summary>
        /// The result arrives later through the promise; width and height are passed through to the
        /// implementation.
        /// </summary>
        IPromise<UserPhotoDetails> RequestPhoto(string id, int width, int height);

        IPromise<SocialUserDetails> RequestUserDetails(string id = null);

        void RecommendToFriends();

        bool HasPermission(string permission);

        void LoginWithPublishPermissions();

        bool IsInitialized {
            get;
        }

        bool IsLoggedIn {
            get;
        }

        string UserId {
            get; 
        }

        string AppId {
            get;
        }

        string UserToken {
            get;
        }

        string UserName {
            get;
        }

        string UserMail {
            get; 
        }

        bool IsLoggedInAndVerified {
            get;
        }

        bool HasEmailPermission {
            get;
        }

        bool HasFriendListPermission {
            get;
        }

        bool HasPublishPermission {
            get;
        }

        bool NeedsToAddUserFriendsPermission {
            get;
        }
    }
}
