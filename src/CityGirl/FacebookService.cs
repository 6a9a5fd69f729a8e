/*
 * Wraps the Facebook SDK for login, permission checks, user details, app invites, profile pictures
 * and photo posting, and reports results mostly through injected signals and promises. Init starts
 * the SDK; its completion dispatches the init signal and subscribes to the server verification
 * signal. A successful verification runs any actions queued in _postLoginActions before
 * LoginAndVerifiedEvent is raised. A user counts as verified only when the token's user id matches
 * the facebookId stored in the social state model. Picture requests keep one pending promise per
 * user id until the image download resolves it or the Graph call fails.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using strange.extensions.command.api;
using System;
using System.Collections.Generic;
using RSG;
using TabTale;
using TabTale.Data;
using LitJson;
using System.Linq;

namespace TabTale.CityGirl
{
    public class FacebookService : ISocialNetworkService
    {
        /// <summary>
        /// Texture waiting to be uploaded. PostPhoto sets it, it survives any login or permission
        /// round trip, and DoPostPhoto clears it once the upload is sent.
        /// </summary>
        private Texture2D _photoToPost;
        //events
        private Action _loginAndVerifiedEvent = () =>{ };
        /// <summary>
        /// Backed by a field that starts as an empty lambda, so OnUserLoggedAndVerified can invoke
        /// it without a null check even when nobody has subscribed.
        /// </summary>
        public event Action LoginAndVerifiedEvent
        {
            add { _loginAndVerifiedEvent += value; }
            remove { _loginAndVerifiedEvent -= value; }
        }
        private Action<bool> _loginWithPublishPermissionResultEvent = (b) => { };
        /// <summary>
        /// Raised by HandleLoginWithPublishPermissionResult with whether publish permission is now
        /// held; the empty default lambda lets the call go ahead with no subscribers.
        /// </summary>
        public event Action<bool> LoginWithPublishPermissionResultEvent
        {
            add { _loginWithPublishPermissionResultEvent += value; }
            remove { _loginWithPublishPermissionResultEvent -= value; }
        }
        
        [Inject]
        public SocialNetworkInitSignal initSignal { get; set; }
        [Inject]
        public SocialNetworkLoginCompletedSignal loginCompletedSignal { get; set; }
        [Inject]
        public SocialNetworkPhotoSignal socialNetworkPhotoSignal { get; set; }
        [Inject]
        public SocialNetworkAppRequestSignal socialNetworkAppRequestSignal { get; set; }
        [Inject]
        public ToggleLoadingDialogSignal toggleLoadingDialogSignal { get; set; }
        [Inject]
        public SocialStateModel socialStateModel { get; set; }
        [Inject]
        public SocialNetworkUserDetailsReadySignal socialNetworkUserDetailsReadySignal { get; set; }
        [Inject]
        public SocialSyncService socialSyncService { get; set; }
        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }
        [Inject]
        public FacebookVerificationWithServerCompleteSignal facebookVerificationSignal {get;set;}
        /// <summary>
        /// Read permissions that Login starts from.
        /// </summary>
        private List<string> DefaultScope = new List<string>() { PermissionType.user_friends, PermissionType.email };

        /// <summary>
        /// Pending picture promises keyed by user id. RequestPhoto adds them; they are removed when
        /// LoadPictureCoro resolves them or LoadPictureAPI rejects them.
        /// </summary>
        private DefaultingDictionary<string, RSG.Promise<UserPhotoDetails>> _photoRequestsDict = new  DefaultingDictionary<string, RSG.Promise<UserPhotoDetails>>();

        /// <summary>
        /// Returns null when no promise is pending for the id, and callers then skip resolving or
        /// rejecting.
        /// </summary>
        RSG.Promise<UserPhotoDetails> GetPhotoPromiseById(string id)
        {
            RSG.Promise<UserPhotoDetails> ret = null;
            _photoRequestsDict.TryGetValue(id, out ret);
            return ret;
        }

        public bool IsInitialized { get { return FB.IsInitialized; } }
        public bool IsLoggedIn { get { return FB.IsLoggedIn; } }
        /// <summary>
        /// Empty string rather than null when there is no token, so the comparison in
        /// IsLoggedInAndVerified still has a value to work with.
        /// </summary>
        public string UserId { get { return AccessToken.CurrentAccessToken == null ? string.Empty : AccessToken.CurrentAccessToken.UserId; } }
        public string AppId { get { return FB.AppId; } }
        public string UserToken { get { return AccessToken.CurrentAccessToken == null ? string.Empty : AccessToken.CurrentAccessToken.TokenString; } }

        public string UserName { get; private set; }
        public string UserMail { get; private set; }

        public bool IsLoggedInAndVerified
        {
            get
            {
                // An SDK login for a different account than the one stored in the state model
                // counts as not verified.
                return IsLoggedIn && socialStateModel.GetState().facebookId == UserId;
            }
        }

        public bool NeedsToAddUserFriendsPermission
        {
            get
            {
                // False when not logged in or not verified, even though no permission is held
                // then.
                return IsLoggedInAndVerified && !HasFriendListPermission;
            }
        }


        public bool HasEmailPermission
        {
            get { return HasPermission(PermissionType.email); }
        }

        public bool HasFriendListPermission
        {
            get { return HasPermission(PermissionType.user_friends); }
        }

        public bool HasPublishPermission
        {
            get { return HasPermission(PermissionType.publish_actions); }
        }

        /// <summary>
        /// Reads the current token's permission list and logs the result with the full list on each
        /// call. Returns false with a warning when there is no token.
        /// </summary>
        public bool HasPermission(string permissionType)
        {
            if (AccessToken.CurrentAccessToken == null)
            {
                Logger.LogWarning("HasPermission " + permissionType + ": current access token is null");
                return false;
            }
            else
            {

                bool ret = AccessToken.CurrentAccessToken.Permissions.Contains(permissionType);
                Logger.LogWarning("HasPermission " + permissionType + ": " + ret + " ,current permissions: " + AccessToken.CurrentAccessToken.Permissions.ToCommaSeparateList());
                return ret;
            }
        }

        public void Init()
        {
            // OnInitComplete is passed as the completion callback.
            FB.Init(OnInitComplete, null);
        }

        // Called by FB.Init when initialization is complete.
        public void OnInitComplete()
        {
            initSignal.Dispatch();
            // Subscribes to server verification only once the SDK is ready; from then on each
            // verification result goes to OnUserLoggedAndVerified.
            facebookVerificationSignal.AddListener(OnUserLoggedAndVerified);

        }

        /// <summary>
        /// Runs queued post-login actions only on success, but clears the queue and raises
        /// LoginAndVerifiedEvent either way, so a failed verification drops pending work such as a
        /// queued photo post.
        /// </summary>
        private void OnUserLoggedAndVerified(bool success)
        {
            if (success)
            {
                foreach (var action in _postLoginActions)
                {
                    action();
                }
            }

            // The token refresh is requested whatever the outcome; its callback only logs.
            FB.Mobile.RefreshCurrentAccessToken((result) =>
            {
                Logger.LogWarning("FB refresh token result: " + (string.IsNullOrEmpty(result.Error) ? "success" : result.Error));
            });
            _postLoginActions.Clear();
            
            _loginAndVerifiedEvent();
        }


        /// <summary>
        /// Only logs when the SDK isn't initialized. Otherwise it marks a pending social login in
        /// PlayerPrefs and then starts a read-permission login. scope is comma separated, so "x,y"
        /// appends x and y to the permissions.
        /// </summary>
        public void Login(string scope = null)
        {
            if (!FB.IsInitialized)
            {
                Logger.LogError(LoggerModules.Facebook, "Login was called but service is not initialized ");
                return;
            }
            PlayerPrefs.SetValue("WaitingForSocialLogin", true);
            List<string> permissions = DefaultScope;

            if (!scope.IsNullOrEmpty())
            {
                string[] pArr = scope.Split(',');
                foreach (string p in pArr)
                    permissions.Add(p);
            }

            FB.LogInWithReadPermissions(permissions, LoginCallback);
        }


        public void Logout()
        {
            if (!FB.IsInitialized)
            {
                Logger.LogError(LoggerModules.Facebook, "Logout was called but service is not initialized ");
                return;
            }

            // Captured before LogOut removes the token, so the Disconnected signal still carries
            // the former user's id.
            var formerUserId = this.UserId;

            FB.LogOut();
            loginCompletedSignal.Dispatch(SocialLoginResult.Disconnected, formerUserId);
        }

        /// <summary>
        /// A null id requests "/me", and handling it also stores the name and mail on this service
        /// and in the state model; any other id requests "/{id}". The promise is rejected only when
        /// the Graph response carries an error.
        /// </summary>
        public IPromise<SocialUserDetails> RequestUserDetails(string id = null)
        {
            Promise<SocialUserDetails> ret = new Promise<SocialUserDetails>();

            string command = (id == null) ? "/me" : "/" + id;

            FB.API(command, HttpMethod.GET, (response) =>
            {
                SocialUserDetails resp = HandleUserDetailsResponse(id, response);
                if (resp != null)
                    ret.Resolve(resp);
                else
                    ret.Reject(new Exception("cant get user details : " + response.Error));
            });

            return ret;
        }


        public void RequestUserPermissions(string id = null)
        {
            var command = (id == null) ? "/me" : "/" + id;
            command += "/permissions";
            FB.API(command, HttpMethod.GET, (result) =>
            {
                Logger.LogWarning("permissions: " + result.RawResult);
            });
        }

        /// <summary>
        /// Returns null on a Graph error. Otherwise it builds the details, dispatches the ready
        /// signal and triggers a permissions query whose result is only logged.
        /// </summary>
        SocialUserDetails HandleUserDetailsResponse(string id, IGraphResult response)
        {
            if (!string.IsNullOrEmpty(response.Error))
                return null;

            DataElement data = DataElement.Parse(response.RawResult);

            string name = string.Empty;
            string mail = string.Empty;
            // If data is null, or a field is absent, name and mail stay empty strings.
            if (data != null)
            {
                if (data.ContainsKey("name"))
                {
                    name = (string)data["name"];
                }
                if (data.ContainsKey("email"))
                {
                    mail = (string)data["email"];
                }
            }


            SocialUserDetails ret = new SocialUserDetails();
            ret.id = id;
            if (name != null)
            {
                // Only the current user's details (null id) update UserName, UserMail and the
                // state model.
                if (id == null)
                {
                    UserName = name;
                    socialStateModel.SetFacebookName(UserName);
                }
                ret.name = name;
            }
            if (mail != null)
            {
                if (id == null)
                {
                    UserMail = mail;
                    socialStateModel.SetFacebookMail(UserMail);
                }
                ret.mail = mail;
            }
            socialNetworkUserDetailsReadySignal.Dispatch(ret);


            // Always queries the current user's permissions, even when the details were for
            // another id.
            RequestUserPermissions(null);

            return ret;
        }


        public void GetFriendList()
        {
        }

        public void RecommendToFriends()
        {

            // Both URLs come from general config with empty defaults; new Uri throws on an empty
            // string, so both keys must be configured.
            string inviteURL = generalParameterConfigModel.GetString("FacebookInviteAppURL", string.Empty);
            string imageURL = generalParameterConfigModel.GetString("FacebookInviteImageURL", string.Empty);


            FB.Mobile.AppInvite(new Uri(inviteURL), new Uri(imageURL), this.AppInviteCallback);
        }


        public void Publish()
        {
        }

        void LoginCallback(ILoginResult result)
        {
            // Success requires both the SDK's logged-in flag and a token. On failure with no
            // token, the dispatched UserId is empty.
            bool success = FB.IsLoggedIn && AccessToken.CurrentAccessToken != null;

            if (success)
                Logger.Log("LoginCallback success");
            
            loginCompletedSignal.Dispatch(success ? SocialLoginResult.Connected : SocialLoginResult.Failed, UserId);
        }


        /// <summary>
        /// Hides the loading dialog first, then reports false on error or cancel and true
        /// otherwise; a null result only hides the dialog.
        /// </summary>
        void appRequestCallback(IAppRequestResult result)
        {
            //This one removes the tint and the "processing" dialog
            toggleLoadingDialogSignal.Dispatch(new ToggleDialogData(false, false));

            Debug.Log("appRequestCallback");

            if (result != null)
            {
                if (result.Error != null)
                {
                    DebugLoadingView.SetError("Invite Result: " + result.RawResult);
                    socialNetworkAppRequestSignal.Dispatch(false, result.RawResult);
                }
                else
                {
                    DebugLoadingView.SetText("Invite Result: " + result.RawResult, Color.green);

                    var canceled = result.Cancelled;
                    if (canceled)
                    {
                        socialNetworkAppRequestSignal.Dispatch(false, result.RawResult);
                    }
                    else
                    {
                        socialNetworkAppRequestSignal.Dispatch(true, result.RawResult);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike appRequestCallback, an error here only shows in the debug view and dispatches no
        /// signal.
        /// </summary>
        private void AppInviteCallback(IAppInviteResult result)
        {
            //This one removes the tint and the "processing" dialog
            toggleLoadingDialogSignal.Dispatch(new ToggleDialogData(false, false));

            Debug.Log("AppInviteCallback");

            if (result != null)
            {
                if (result.Error != null)
                {
                    DebugLoadingView.SetError("Invite Result: " + result.RawResult);
                }
                else
                {
                    var canceled = result.Cancelled;
                    DebugLoadingView.SetText("Invite Result: " + result.RawResult, Color.green);

                    if (canceled)
                    {
                        socialNetworkAppRequestSignal.Dispatch(false, result.RawResult);
                    }
                    else
                    {
                        socialNetworkAppRequestSignal.Dispatch(true, result.RawResult);
                    }
                }
            }
        }

        public delegate void LoadPictureCallback(Texture texture);

        /// <summary>
        /// Builds a Graph path, not a full URL. Null arguments are left out of the query.
        /// </summary>
        public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
        {
            string url = string.Format("/{0}/picture", facebookID);
            string query = width != null ? "&width=" + width.ToString() : string.Empty;
            query += height != null ? "&height=" + height.ToString() : string.Empty;
            query += type != null ? "&type=" + type : string.Empty;
            query += "&redirect=false";

            // query always ends with "&redirect=false", so this branch always runs. For example
            // ("42", 100, 100) gives "/42/picture?g&width=100&height=100&redirect=false".
            if (query != string.Empty)
                url += "?g" + query;

            return url;
        }

        /// <summary>
        /// Expects the shape {"data": {"url": ...}} returned for a picture request with redirect
        /// off, and returns the url value as text.
        /// </summary>
        public static string DeserializePictureURLObject(JsonData pictureObj)
        {
            JsonData dataObj = pictureObj["data"];
            JsonData urlObj = dataObj["url"];

            return urlObj.ToString();
        }

        public string DeserializePictureURLString(string response)
        {
            JsonData jsonObj = JsonMapper.ToObject(response);

            return DeserializePictureURLObject(jsonObj);
        }


        /// <summary>
        /// Downloads the actual image. The photo signal fires for each download; the promise is
        /// resolved and removed only if one is still pending for the id.
        /// </summary>
        IEnumerator LoadPictureCoro(string id, string url)
        {
            WWW www = new WWW(url);


            yield return www;

            socialNetworkPhotoSignal.Dispatch(id, www.texture);

            var promise = GetPhotoPromiseById(id);
            if (promise != null)
            {
                UserPhotoDetails photo = new UserPhotoDetails();
                photo.id = id;
                photo.texture = www.texture;

                promise.Resolve(photo);
                _photoRequestsDict.Remove(id);
            }
        }

        public IPromise<UserPhotoDetails> RequestPhoto(string id, int width, int height)
        {
            Promise<UserPhotoDetails> ret = new Promise<UserPhotoDetails>();
            // Registered before the Graph call so either callback path can find it by id.
            _photoRequestsDict.Add(id, ret);

            LoadPictureAPI(id, GetPictureURL(id, width, height));

            return ret;

        }

        void LoadPictureAPI(string id, string url)
        {
            // On a Graph error, rejects and removes the pending promise. Otherwise it extracts the
            // image URL and hands the download to a coroutine.
            FB.API(url, HttpMethod.GET, result =>
            {
                if (result.Error != null)
                {

                    var promise = GetPhotoPromiseById(id);

                    _photoRequestsDict.TryGetValue(id, out promise);

                    if (promise != null)
                    {
                        promise.Reject(new Exception(result.Error));
                        _photoRequestsDict.Remove(id);
                    }

                    return;
                }

                string imageUrl = DeserializePictureURLString(result.RawResult);
                GameApplication.Instance.CoroutineFactory.StartCoroutine(() => LoadPictureCoro(id, imageUrl));
            });
        }


        public void LoginWithPublishPermissions()
        {
            Logger.LogWarning("Try to login with publish permissions");
            LoginWithPublishActions(HandleLoginWithPublishPermissionResult);
        }

        /// <summary>
        /// A null scope requests publish_actions alone.
        /// </summary>
        public void LoginWithPublishActions(FacebookDelegate<ILoginResult> callback, List<string> scope = null)
        {
            if(scope == null)
            {
                var permissions = new List<string>();
                permissions.Add(PermissionType.publish_actions);
                scope = permissions;
            }
            FB.LogInWithPublishPermissions(scope, callback);
        }

        /// <summary>
        /// Three paths. Not verified: PostPhotoAfterLogin is queued and a read-permission login
        /// starts. Verified without publish permission: that permission is requested. Otherwise the
        /// photo is uploaded at once. The texture is stored first so every path can reach it.
        /// </summary>
        public void PostPhoto(Texture2D tex)
        {
            Debug.LogWarning("Try to Post photo to FB");
            this._photoToPost = tex;

            if (!IsLoggedInAndVerified)
            {
                Debug.LogWarning("Try to Post photo to FB: not logged in");
                _postLoginActions.Add(this.PostPhotoAfterLogin);
                Login();
                return;
            }
            else if (!this.HasPublishPermission)
            {
                Debug.LogWarning("Try to Post photo to FB: waiting for publish permission");
                //request permissions
                LoginWithPublishActions(HandlePostPhotoLoginResult);
                return;
            }
            else
            {
                DoPostPhoto();
            }
        }

        /// <summary>
        /// Runs from the post-login queue and does nothing if the texture has already been cleared.
        /// </summary>
        private void PostPhotoAfterLogin()
        {
            if (_photoToPost != null)
            {
                if (this.HasPublishPermission)
                    DoPostPhoto();
                else
                    LoginWithPublishActions(HandlePostPhotoLoginResult);
            }
        }

        private List<Action> _postLoginActions = new List<Action>();

        /// <summary>
        /// Uploads if the permission is now held, whatever result.Error says; otherwise it only
        /// logs the reason it can see.
        /// </summary>
        private void HandlePostPhotoLoginResult(ILoginResult result)
        {
            Logger.LogError("FB HandlePostPhotoLoginResult: " + result.ToStringNullOk());
            if (!string.IsNullOrEmpty(result.Error))
            {
                Logger.LogError(result.Error);
            }

            if (this.HasPublishPermission)
            {
                DoPostPhoto();
            }
            else if (result.AccessToken == null)
            {
                Logger.LogError("unable to approve publish permissions: current token is null");
            }
            else
            {
                Logger.LogError("unable to approve publish permissions: current permissions: \n" + result.AccessToken.Permissions);
            }
        }

        /// <summary>
        /// Encodes the texture to PNG and sends it as the multipart field "image" to me/photos. The
        /// texture is cleared once the request is issued, before its callback runs.
        /// </summary>
        private void DoPostPhoto()
        {
            if (this._photoToPost == null)
            {
                Logger.LogError("trying to post to facebook a null texture");
                return;
            }

            Debug.LogWarning("Post photo to FB");
            byte[] bytes = _photoToPost.EncodeToPNG();
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddBinaryData("image", bytes, "Selfie.png");
            FB.API("me/photos", HttpMethod.POST, this.PostPhotoCallBack, wwwForm);
            _photoToPost = null;
        }

        /// <summary>
        /// Only logs errors; a successful post has no follow-up.
        /// </summary>
        private void PostPhotoCallBack(IGraphResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                Logger.LogError(result.Error);
            }
        }
        [PostConstruct]
        public void PostConstruct()
        {
            
        }

        /// <summary>
        /// Subscribers get the permission check made after the login, not the login result itself.
        /// </summary>
        private void HandleLoginWithPublishPermissionResult(ILoginResult result)
        {
            Logger.LogWarning("FB login with publish permissions result: " + result.ToStringNullOk());
            _loginWithPublishPermissionResultEvent(this.HasPublishPermission); ;
        }
    }

    /// <summary>
    /// Graph permission names, passed to the SDK and matched against the token's permission list.
    /// </summary>
    public class PermissionType
    {
        public const string public_profile = "public_profile";

        public const string email = "email";
        public const string user_friends = "user_friends";

        public const string publish_actions = "publish_actions";


    }
}
