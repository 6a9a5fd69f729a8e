/*
 * Sends the game's HTTP requests to a configured server as Unity coroutines, retries transient
 * failures, and turns each reply into a RequestResult plus a response string for a caller's
 * callback. SendRequest, or Handshake which wraps it, is the entry point: it picks a per-type
 * builder that fills the shared _requestUrl and _requestInfo fields. SendHttpRequest then picks a
 * transport (WWW in the Windows editor, URLClient elsewhere) that reads _requestInfo, and an
 * evaluator writes _requestResult and _requestData. Because these steps talk through instance
 * fields rather than return values, two overlapping requests on one instance would overwrite each
 * other's state. Init must run first to set the DAL, the coroutine factory and the configuration.
 * The server URL is mirrored in a static field and in PlayerPrefs, so a change made from outside
 * survives re-initialisation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;

using URLClient;


namespace TabTale.CityGirl
{
	/// <summary>
	/// Each instance holds its own in-flight request state, but every instance shares the server
	/// URL through the static s_applicationUrl.
	/// </summary>
	public class ConnectionHandler
	{
		#region Deployment

	    /// <summary>
	    /// Used by ParseConfiguration before any configuration is read. The handshake URL sends it
	    /// lower-cased with spaces replaced, so this default goes out as "dev_(client)".
	    /// </summary>
	    private const string _defaultDeployment = "Dev (Client)";

	    #endregion

		#region Member Enums
		/// <summary>
		/// Mixes HTTP status codes with local codes. Server statuses are cast straight to this enum
		/// (from the TTSTATUS header or the URLClient status code), so the values must match the
		/// server's numbers; an unlisted number still casts to an unnamed value. SendRequest
		/// retries only CantReachServer and InternalServerError.
		/// </summary>
		public enum RequestResult
		{
			NoInternet                  = 0,
			OkWithErrorInside           = 1,
			CantReachServer             = 2,
			TimeOut                     = 3,
			ClientUpdateRequired        = 17,
			ServerMaintenance           = 18,
			Continue                    = 100,
			Ok                          = 200,
			MovedPermanently            = 301,
			BadRequest                  = 400,
			UnAuthorized                = 401,
			NotFound                    = 404,
			NoToken						= 410,
			InternalServerError         = 500,
			PlayerNotFound              = 514,
			RecordNotFound				= 515,
            RandomPlayerNotFound		= 1404,
			ClientUpdateAfterHandshake	= 517
		}

		/// <summary>
		/// Each value has its own case in SendRequest's switch. A new value also needs a case
		/// there; without one, an attempt sends nothing and the loop re-judges the previous
		/// _requestResult.
		/// </summary>
		public enum RequestType
		{
			Login				= 1,
			GetData				= 2,
			SyncData			= 3,
			ConnectToSocialNetwork = 4,
			Handshake			= 5,
			GetVersion			= 6,
			GetStoreVersion		= 7,
			GetAvatar			= 8,
			GetRandomAvatar     = 9,
			PartyData			= 10,
			ReceiptValidation   = 11,
			GetTime				= 12,
			RefreshFacebookFriends = 13,
			UploadVisitDetails	= 14,
			GradePlayer			= 15,
			UploadFile			= 16
		}

		#endregion

		#region Member Fields

		/// <summary>
		/// Sent as the appId query parameter of the handshake request only.
		/// </summary>
		private const string _appId                 = "YOUR_APP_ID";
		/// <summary>
		/// Default set in ParseConfiguration, which the configuration's handshakeUrl may replace.
		/// It must end with '/' because "q?" is appended to it directly.
		/// </summary>
		private       string _handshakeUrl          = string.Empty;
		private       string _deployment            = string.Empty;
		private       string _applicationUrl        = string.Empty;

		/// <summary>
		/// Used to run every nested coroutine, so Init must supply it before any request is sent.
		/// </summary>
		private ICoroutineFactory    _coroutineFactory;
		private DAL                  _dal;
		private Data.DataElement		_connConfig;
		/// <summary>
		/// Descriptor of the current request: a builder writes it, and GetHeaders, GetHttpKey and
		/// the transports read it. GetHeaders may also change its body.
		/// </summary>
		private RequestInfo          _requestInfo;

		/// <summary>
		/// Fetched by both connectivity probes to tell "no internet" apart from "server
		/// unreachable".
		/// </summary>
		private const string testInternetUrl = "www.google.com";

		private UTF8Encoding encoding = new UTF8Encoding();

		string _requestUrl = string.Empty;

        /// <summary>
        /// Written by the probe coroutines and read right after them in the evaluators; its value
        /// is only meaningful just after a probe.
        /// </summary>
        private bool _internetAvailable = true;

        /// <summary>
        /// Outcome of the latest attempt, kept between calls. SendRequest reads it after each
        /// attempt and passes its final value to the callback.
        /// </summary>
        private RequestResult _requestResult = RequestResult.Ok;
		/// <summary>
		/// Response body or error text handed to the callback. Some failure paths leave it holding
		/// an earlier request's value.
		/// </summary>
		private string _requestData = string.Empty;

		private string _platform = string.Empty;

        /// <summary>
        /// Checked with &gt;= at the top of the retry loop, so 6 allows at most 5 attempts: tries 1
        /// to 5 send, and try 6 breaks.
        /// </summary>
        private int _maxRequestRetries = 6;
	    /// <summary>
	    /// Delay before each retry; it is skipped on the first attempt.
	    /// </summary>
	    private float _requestFailWaitTime = 0.5f;

        /// <summary>
        /// Transport choice; GetHttpClient returns either WWW or UrlClient.
        /// </summary>
        public enum HttpClient
	    {
	        WWW = 0,
            UrlClient = 1,
            BestHttp = 2
	    }

	    #endregion

		#region Requests Url Consts

		private const string s_applicationUrlTemplate = "https://{0}/";

		#endregion

		#region Requests Data Consts
        
		/// <summary>
		/// Static so a URL set by SetServerBaseUrl, ChangeServer or VerifyServer outlives this
		/// instance; Init copies it back whenever it is non-empty.
		/// </summary>
		private static string s_applicationUrl = string.Empty;
		private string _loginRequest = "players";
		private string _savePlayerRequest = "players/";
		private string _getPlayerRequest = "players/";
		private string _connectSocialNetworkRequestPrefix = "players/";
		private string _connectSocialNetworkRequestSuffix = "/socialstate";
		private string _getAvatarRequestPrefix = "players/";
		private string _getAvatarRequestSuffix = "/avatar";
		private string _sendFileRequest = "files";

		private string _partyRequest = "events/parties";

		private string _uploadVisitDetailsRequest = "visits";

	    /// <summary>
	    /// An absolute URL, so receipt validation goes here and not to _applicationUrl.
	    /// </summary>
	    private string _receiptValidationRequest = "https://receipts.example/check";

        /// <summary>
        /// Starts with '/', which SendGradePlayerRequest trims because _applicationUrl already ends
        /// with '/'. For example, player 42 with grade 3 gives "visits/42/grade?grade=3".
        /// </summary>
        private string _gradePlayerRequest = "/visits/{0}/grade?grade={1}";

		private string _getItemRequest = "items";

	    /// <summary>
	    /// These key strings serve as PlayerPrefs or DAL keys and also as query parameter or header
	    /// names (token, clientVersion), so renaming one changes what the server receives.
	    /// </summary>
	    private string _keyPlayerId = "playerId";
		private string _keyLastStateUpdate = "lastStateUpdate";
		private string _keyLastConfigUpdate = "lastConfigUpdate";
		private string _keyLastSharedUpdate = "lastSharedUpdate";
		private string _keyToken = "token";
		private string _keyRevision = "revision";
		private string _keySocialNetworkType = "type";
		private string _keySocialNetworkUserId = "id";
		private string _keySocialNetworkToken = "socialToken";
		private string _keyPartyId = "partyId";
		private string _keyClientVersion = "clientVersion";

		private string _getRandomAvatarRequestPrefix = "visits/randomPlayer";
		#endregion

		#region Console

		/// <summary>
		/// The deployment name goes into the handshake URL and into GetServerName. SendRequest and
		/// VerifyServer reload it from PlayerPrefs "Deployment".
		/// </summary>
		private string Deployment
		{
			get { return _deployment; }
			set { _deployment = value; }
		}

        /// <summary>
        /// Takes a bare host. It writes the instance URL, the static copy and PlayerPrefs
        /// "ApplicationUrl", so VerifyServer and later instances all see the same value.
        /// </summary>
        public void SetServerBaseUrl(string url)
		{
			_applicationUrl = string.Format(s_applicationUrlTemplate, url);

			// static version used by the console handler
			s_applicationUrl = _applicationUrl;
			PlayerPrefs.SetValue("ApplicationUrl", _applicationUrl);
        }

		#endregion

		#region Init

		/// <summary>
		/// Sets the defaults first, so the early returns still leave a usable deployment and
		/// handshake URL. It never sets _applicationUrl; that comes from SetServerBaseUrl,
		/// ChangeServer, VerifyServer or the static copy.
		/// </summary>
		private void ParseConfiguration()
		{
			Deployment = _defaultDeployment;
			_handshakeUrl = "https://handshake.example/";
			// Fetched again here even though Init has just fetched it, so ParseConfiguration also
			// works when called on its own.
			_connConfig = GameApplication.Instance.Configuration.GetConfiguration(Configurations.Connection);

			if (_connConfig.IsNull)
			{
				Logger.LogError(LoggerModules.ConnectionHandler, "missing configuration " + Configurations.Connection + " - will revert to dangerous defaults");
				return;
			}
			
			string server = (string)_connConfig["server"];

			if (server == null || server == string.Empty)
			{
				Logger.LogError(LoggerModules.ConnectionHandler, "missing 'server' field in configuration " + Configurations.Connection + " - will revert to dangerous defaults");
				return;
			}
			
			// Only debug builds honour the server name that ChangeServer stores under
			// "ApplicationServer"; release builds always use the configured server.
			if (Debug.isDebugBuild)
			{
				string serverOverride = PlayerPrefs.GetValue("ApplicationServer", server);

			    if (serverOverride != server)
			    {
                    server = serverOverride;			        
			    }
            }

			// From here the deployment is the server name, not the default label.
			Deployment = server;

			string handshakefromServer = (string)_connConfig["handshakeUrl"];
			if (handshakefromServer != null && handshakefromServer != string.Empty)
			{
				_handshakeUrl = handshakefromServer;
			}

			string platform = (string)_connConfig["platform"];
		    if (platform != null && platform != string.Empty)
		    {
		        _platform = platform;
		    }
		}

		/// <summary>
		/// Stores the collaborators and then parses the configuration. A non-empty static URL then
		/// replaces the instance URL, so a server chosen earlier, for example from a console
		/// command, is kept.
		/// </summary>
		public void Init(DAL dal, ICoroutineFactory coroutineFactory)
		{
		    _dal = dal;
			_coroutineFactory = coroutineFactory;
			_connConfig = GameApplication.Instance.Configuration.GetConfiguration(Configurations.Connection);
			ParseConfiguration();

			// static version keeps changes made by external tools (console command)
			if (s_applicationUrl != string.Empty)
			{
				_applicationUrl = s_applicationUrl;
			}
        }

		#endregion

		#region External Services

		public string GetServerName()
		{
			int s = _applicationUrl.IndexOf('/') + 2;
			int e = _applicationUrl.IndexOf('.');

			return "Dep=[" + Deployment + "] Actual=[" + _applicationUrl.Substring(s, e - s) + "]";
		}

		/// <summary>
		/// Same extraction on the static URL. It returns an empty string when no URL has been set,
		/// instead of throwing.
		/// </summary>
		public static string GetShortServerName()
		{
			if (s_applicationUrl.IsNullOrEmpty())
				return string.Empty;

            int s = s_applicationUrl.IndexOf('/') + 2;
		    int e = s_applicationUrl.IndexOf('.');

		    return "[" + s_applicationUrl.Substring(s, e - s) + "]";
		}

		/// <summary>
		/// Uses the server name as a key into the connection configuration to get the full URL. It
		/// stores the URL in the instance, the static copy and PlayerPrefs only for a non-empty
		/// name, always saves the deployment, and always returns true.
		/// </summary>
		public bool ChangeServer(string serverName)
		{
            Deployment = serverName;

			string newUrl = (string)_connConfig[Deployment];

			if (!serverName.IsNullOrEmpty()) 
			{
				_applicationUrl = newUrl;
				PlayerPrefs.SetValue("ApplicationServer", serverName);
				PlayerPrefs.SetValue("ApplicationUrl", _applicationUrl);
				s_applicationUrl = _applicationUrl;
			}

			PlayerPrefs.SetValue("Deployment", _deployment);

		    return true;
		}

		/// <summary>
		/// Reloads the deployment and URL from PlayerPrefs, overwriting both the instance and
		/// static URL. The avatar, random-avatar and party builders call it before building their
		/// URLs.
		/// </summary>
		public void VerifyServer()
		{
            Deployment = PlayerPrefs.GetValue("Deployment", _deployment);
			_applicationUrl = PlayerPrefs.GetString("ApplicationUrl");
            s_applicationUrl = _applicationUrl;
		}

		#endregion

		#region Requests

		/// <summary>
		/// Order of precedence: the configured platform if present, then "google" on Android or
		/// "ios" otherwise, and finally the build stamp's "platform" value, which overrides that
		/// device default.
		/// </summary>
		private string GetPlatform()
		{
			if (!_platform.IsNullOrEmpty())
				return _platform;

			string platform = "ios";

		    if (Application.platform == RuntimePlatform.Android)
		    {
		        platform = "google";
		    }

            Data.DataElement buildStamp = GameApplication.Instance.Configuration.GetConfiguration(Configurations.BuildStamp);

            if (buildStamp.IsNull)
                return platform;

            string p = (string)buildStamp["platform"];

            if (!string.IsNullOrEmpty(p))
                platform = p;

		    return platform;
		}

		IEnumerator SendHandshakeRequest()
		{
			_requestUrl = string.Format("{0}q?appId={1}&platform={2}&version={3}&deployment={4}", _handshakeUrl, _appId, GetPlatform(), GameApplication.ClientVersionForServer, _deployment.ToLower().Replace(" ", "_"));
			_requestInfo = new RequestInfo(_requestUrl).SetName("HandshakeRequest");
			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
		}

		IEnumerator SendGetVersionRequest()
		{
			_requestUrl = string.Format("{0}version?cv={1}", _applicationUrl, GameApplication.ClientVersionForServer);
			_requestInfo = new RequestInfo(_requestUrl).SetName("GetVersionRequest");
			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
		}

		/// <summary>
		/// The only request with a 5-second timeout; the WWW transport ignores that value.
		/// </summary>
		IEnumerator SendGetTimeRequest()
		{
			_requestUrl = string.Format("{0}time", _applicationUrl);
			_requestInfo = new RequestInfo(_requestUrl).SetName("GetTimeRequest");
			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest(5));
		}

		/// <summary>
		/// Uses literal "id" and "socialToken", which match _keySocialNetworkUserId and
		/// _keySocialNetworkToken. This is a POST with no body, so its Content-Length is 0.
		/// </summary>
		IEnumerator SendRefreshFacebookFriendsRequest(RefreshFriendsRequestData refreshFriendsRequestData)
		{
            string playerId = refreshFriendsRequestData.playerId;
		    string facebookId = refreshFriendsRequestData.facebookId;
		    string token = refreshFriendsRequestData.token;
			_requestUrl = string.Format("{0}{1}{2}{3}?{4}={5}&{6}={7}", _applicationUrl, _connectSocialNetworkRequestPrefix, playerId, "/socialstate/facebook", "id", facebookId, "socialToken", token);
			_requestInfo = new RequestInfo(_requestUrl).Post().SetToken().SetName("RefreshFacebookFriends");
			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
		}

		/// <summary>
		/// Goes to the URL that VersionInfo supplies, not the game server, and sends no token.
		/// </summary>
		IEnumerator SendGetStoreVersionRequest()
		{
            _requestUrl = string.Format("{0}", VersionInfo.LookupUrl);
			_requestInfo = new RequestInfo(_requestUrl).SetName("GetStoreVersionRequest");
			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
        }

		/// <summary>
		/// A POST with no token. A player with no stored id is sent as playerId=0.
		/// </summary>
		IEnumerator SendLoginRequest()
		{
            string playerId = PlayerPrefs.GetValue(_keyPlayerId, "0");
            _requestUrl = string.Format("{0}{1}?{2}={3}&platform={4}", _applicationUrl, _loginRequest, _keyPlayerId, playerId, GetPlatform());
			_requestInfo = new RequestInfo(_requestUrl).Post().SetName("LoginRequest");
			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
		}

		/// <summary>
		/// The three sync timestamps come from the DAL, so the server can reply with only what
		/// changed since then.
		/// </summary>
		IEnumerator SendGetDataRequest()
		{
			string playerId = PlayerPrefs.GetValue(_keyPlayerId, "0"); 
			string lastStateUpdate = _dal.LoadSyncInfo(_keyLastStateUpdate);
			string lastConfigUpdate = _dal.LoadSyncInfo(_keyLastConfigUpdate);
            string lastSharedUpdate = _dal.LoadSyncInfo(_keyLastSharedUpdate);
			_requestUrl = string.Format("{0}{1}{2}?{3}={4}&{5}={6}&{7}={8}", _applicationUrl, _getPlayerRequest, playerId, _keyLastStateUpdate, lastStateUpdate, _keyLastConfigUpdate, lastConfigUpdate, _keyLastSharedUpdate, lastSharedUpdate);
			_requestInfo = new RequestInfo(_requestUrl).SetToken().SetName("GetDataRequest");
			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
		}

		/// <summary>
		/// Posts the serialized state as the body and sends the last state and shared timestamps in
		/// the query.
		/// </summary>
		IEnumerator SendSyncStateRequest(string data)
		{
			string playerId = PlayerPrefs.GetValue(_keyPlayerId, "0"); 
			string lastStateUpdate = _dal.LoadSyncInfo(_keyLastStateUpdate);
            string lastSharedUpdate = _dal.LoadSyncInfo(_keyLastSharedUpdate);
            _requestUrl = string.Format("{0}{1}{2}?{3}={4}&{5}={6}", _applicationUrl, _savePlayerRequest, playerId, _keyLastStateUpdate, lastStateUpdate, _keyLastSharedUpdate, lastSharedUpdate);
			_requestInfo = new RequestInfo(_requestUrl).SetBody(data).Post().SetToken().SetName("SaveRequest");
			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
		}

		IEnumerator SendUploadFileRequest(string data)
		{
			_requestUrl = string.Format("{0}{1}", _applicationUrl, _sendFileRequest);
			_requestInfo = new RequestInfo(_requestUrl).SetBody(data).Post().SetToken().SetName("UploadFile");
			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
		}

		IEnumerator SendReceiptValidationRequest(string data)
		{
            _requestUrl = _receiptValidationRequest;
			_requestInfo = new RequestInfo(_requestUrl).Post().SetToken().SetBody(data).SetName("ReceiptValidationRequest");
			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
		}

		/// <summary>
		/// The debug text matches SendGradePlayerRequest's, so the two are hard to tell apart on
		/// the debug view.
		/// </summary>
		IEnumerator SendUploadVisitDetailsRequest(string data)
		{
			DebugLoadingView.SetText("sending upload visit request", Color.blue);

            _requestUrl = _applicationUrl + _uploadVisitDetailsRequest;
			_requestInfo = new RequestInfo(_requestUrl).Post().SetToken().SetBody(data).SetName("UploadVisitDetailsRequest");

            yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
		}

		/// <summary>
		/// Trimming the leading '/' avoids a double slash after _applicationUrl.
		/// </summary>
		IEnumerator SendGradePlayerRequest(GradePlayerParams par)
		{
            DebugLoadingView.SetText("sending upload visit request", Color.blue);

			_requestUrl = _applicationUrl + string.Format(_gradePlayerRequest, par.playerId, par.grade).TrimStart('/');
            _requestInfo = new RequestInfo(_requestUrl).Post().SetToken().SetName("SendGradePlayerRequest");

            yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
        }

        /// <summary>
        /// Only a first-time connect becomes a POST with body "FirstTimeConnect". Otherwise the
        /// request stays a GET and gets no name.
        /// </summary>
        IEnumerator SendConnectToNetworkRequest(SocialConnectData socialConnectData)
		{
            string playerId = PlayerPrefs.GetValue(_keyPlayerId, "0"); 
			_requestUrl = string.Format("{0}{1}{2}{3}?{4}={5}&{6}={7}&{8}={9}", _applicationUrl, _connectSocialNetworkRequestPrefix, playerId, _connectSocialNetworkRequestSuffix, _keySocialNetworkType, socialConnectData.network, _keySocialNetworkUserId, socialConnectData.userId, _keySocialNetworkToken, socialConnectData.userToken);
            _requestInfo = new RequestInfo(_requestUrl).SetToken();
			
			if (socialConnectData.firstTimeConnect)
			{
				_requestInfo.SetBody("FirstTimeConnect").Post().SetName("ConnectToNetworkRequest");
			}

			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
		}

		/// <summary>
		/// Here the data argument from SendRequest is the player id whose avatar is wanted.
		/// </summary>
		IEnumerator SendGetAvatarRequest(string avatarPlayerId)
		{
            VerifyServer();

			_requestUrl = string.Format("{0}{1}{2}{3}", _applicationUrl, _getAvatarRequestPrefix, avatarPlayerId, _getAvatarRequestSuffix);
            _requestInfo = new RequestInfo(_requestUrl).SetToken().SetName("GetAvatarRequest");

			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
		}
        
		/// <summary>
		/// Emits one pair per value, so a key with two values appears twice. Values are inserted
		/// without escaping. For example, minLevel=3 and maxLevel=7 give
		/// "?minLevel=3&amp;maxLevel=7", and an empty collection gives "?".
		/// </summary>
		static string ToQueryString(System.Collections.Specialized.NameValueCollection nvc)
		{
			var array = (
				from key in nvc.AllKeys
				from value in nvc.GetValues(key)
				select string.Format("{0}={1}", key, value)
			).ToArray();
			return "?" + string.Join("&", array);
		}

		/// <summary>
		/// lastRandomPlayerId is sent only when set. This request alone uses a 45-second timeout.
		/// </summary>
		IEnumerator SendGetRandomAvatarRequest(RandomPlayerRequestParams data)
		{
			VerifyServer();

			_requestUrl = string.Format("{0}{1}", _applicationUrl, _getRandomAvatarRequestPrefix);
			var queryStringParams = new System.Collections.Specialized.NameValueCollection
			{
				{"minLevel", data.minLevel.ToString()},
				{"maxLevel", data.maxLevel.ToString()},
                {"minClientVersion", data.minClientVersion},
				{"defaultOutfitItemsCount", data.defaultOutfitItemsCount.ToString()},
				{"hostOutfitItemsCount", data.hostOutfitItemsCount.ToString()}
            };
		    if (!data.lastRandomPlayerId.IsNullOrEmpty())
		    {
		        queryStringParams.Add("lastRandomPlayerId", data.lastRandomPlayerId);
		    }

            _requestUrl += ToQueryString(queryStringParams);

			_requestInfo = new RequestInfo(_requestUrl).SetToken().SetName("GetAvatarRequest");

			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest(45));
		}

		/// <summary>
		/// partyId "0" means create: a POST to the collection with the data as body. Any other id
		/// is a GET for that party. SendRequest passes its data argument as partyId and extraData
		/// as the body.
		/// </summary>
		IEnumerator SendPartyRequest(string partyId, string data)
		{
			VerifyServer();

			if (partyId == "0")
			{
				_requestUrl = string.Format("{0}{1}", _applicationUrl, _partyRequest);
			}
			else
			{
				_requestUrl = string.Format("{0}{1}/{2}", _applicationUrl, _partyRequest, partyId);
			}

			_requestInfo = new RequestInfo(_requestUrl).SetToken().SetName("ConnectToNetworkRequest");

			if (partyId == "0")
			{
				_requestInfo.SetBody(data).Post();
			}

			yield return _coroutineFactory.StartCoroutine(() => SendHttpRequest());
		}

        /// <summary>
        /// Drives SendRequest's enumerator inside this coroutine, so the handler runs only after
        /// all retries finish. Exceptions from the handler are logged, not propagated.
        /// </summary>
        public IEnumerator Handshake(Action<RequestResult, string> handshakeHandler)
	    {
	        RequestResult requestResult   = RequestResult.NoInternet;
	        string        response = string.Empty;
	        IEnumerator   request = SendRequest(RequestType.Handshake, (rr, r) =>
	        {
	            requestResult = rr;
	            response      = r;
	        });

	        while (request.MoveNext()) yield return request.Current;
            
            DebugLoadingView.SetText("Got Handshake result");

	        try
	        {
	            handshakeHandler(requestResult, response);
	        }
	        catch (Exception exc)
	        {
                Logger.LogError(LoggerModules.ConnectionHandler, string.Format("exception in handshake handler: {0}\n{1}", exc.Message, exc.StackTrace));
	        }
	    }

	    /// <summary>
	    /// Requests take their input from either data or extraData by type: SyncData,
	    /// ReceiptValidation, UploadVisitDetails and UploadFile use data as the body, GetAvatar
	    /// uses data as a player id, and PartyData uses both. extraData is cast to the type each
	    /// case expects.
	    /// </summary>
	    public IEnumerator SendRequest(RequestType type, Action<RequestResult, string> callback, string data = "", object extraData = null)
		{
			DebugLoadingView.SetText("sending request, type: " + type, Color.blue);

		    string eventName = SampledEvents.ConnectionHandler_SendRequest + "_" + type;
		    DebugLoadingView.SetText(eventName);

			// Re-read on every call so a deployment saved by ChangeServer takes effect without
			// re-initialising.
			Deployment = PlayerPrefs.GetValue("Deployment", _deployment);

			bool requestSuccess = false;
			int requestTriesCount = 0;

			while (!requestSuccess)
			{
				// Trace: a failing retryable request sends on tries 1 to 5, waits before tries 2
				// to 5, and breaks at try 6.
				requestTriesCount++;
				if (requestTriesCount >= _maxRequestRetries)
				{
					Logger.LogWarning(LoggerModules.ConnectionHandler, "Failed to perform request 3 times. Canceling request.");
					break;
				}
				else if (requestTriesCount > 1)
				{
					yield return new WaitForSeconds(_requestFailWaitTime);
					Logger.LogWarning(LoggerModules.ConnectionHandler, "Request [" + type + "] failed with result [" + _requestResult + "] retrying #" + requestTriesCount);
				}


				// Every builder writes _requestResult through the transport, and the switch below
				// reads it.
				switch (type)
				{
					case RequestType.Handshake:
						yield return _coroutineFactory.StartCoroutine(() => SendHandshakeRequest());
						break;
					case RequestType.GetVersion:
						yield return _coroutineFactory.StartCoroutine(() => SendGetVersionRequest());
						break;
					case RequestType.GetStoreVersion:
						yield return _coroutineFactory.StartCoroutine(() => SendGetStoreVersionRequest());
						break;
					case RequestType.Login:
						yield return _coroutineFactory.StartCoroutine(() => SendLoginRequest());
						break;
					case RequestType.GetData:
						yield return _coroutineFactory.StartCoroutine(() => SendGetDataRequest());
						break;
					case RequestType.SyncData:
						yield return _coroutineFactory.StartCoroutine(() => SendSyncStateRequest(data));
						break;
                    case RequestType.ReceiptValidation:
                        yield return _coroutineFactory.StartCoroutine(() => SendReceiptValidationRequest(data));
                        break;
                    case RequestType.ConnectToSocialNetwork:
						yield return _coroutineFactory.StartCoroutine(() => SendConnectToNetworkRequest((SocialConnectData)extraData));
						break;
					case RequestType.GetAvatar:
						yield return _coroutineFactory.StartCoroutine(() => SendGetAvatarRequest(data));
						break;
					case RequestType.GetRandomAvatar:
						yield return _coroutineFactory.StartCoroutine(() => SendGetRandomAvatarRequest((RandomPlayerRequestParams)extraData));
						break;
					case RequestType.PartyData:
						yield return _coroutineFactory.StartCoroutine(() => SendPartyRequest(data, (string)extraData));
						break;
					case RequestType.GetTime:
						yield return _coroutineFactory.StartCoroutine(() => SendGetTimeRequest());
						break;
					case RequestType.RefreshFacebookFriends:
						yield return _coroutineFactory.StartCoroutine(() => SendRefreshFacebookFriendsRequest((RefreshFriendsRequestData)extraData));
						break;
					case RequestType.UploadVisitDetails:
						yield return _coroutineFactory.StartCoroutine(() => SendUploadVisitDetailsRequest(data));
						break;
                    case RequestType.GradePlayer:
                        yield return _coroutineFactory.StartCoroutine(() => SendGradePlayerRequest((GradePlayerParams)extraData));
                        break;
                    case RequestType.UploadFile:
						yield return _coroutineFactory.StartCoroutine(() => SendUploadFileRequest(data));
						break;
				}

                // NoInternet and TimeOut set the count to the maximum, so the next loop pass
                // counts 7 and breaks. CantReachServer and InternalServerError loop again. Every
                // other result, including 401 or 404, ends the loop as a success.
                switch (_requestResult)
                {
                    case RequestResult.NoInternet:
                    case RequestResult.TimeOut:
						requestTriesCount = _maxRequestRetries; // no need to repeat in those errors
                        break;

                    // we sometimes experince performance issues on the server and it means less connection - EG the 1000 connection limit of Google App Engine - so we're ok to wait and retry - default object behaviour
                    case RequestResult.CantReachServer:
                    case RequestResult.InternalServerError:
                        break;
                    default:
                        requestSuccess = true;
                        break;
                }
            }

			// The callback runs even after retries run out, and receives the last result and data.
			try
			{
				if (callback != null)
				{
					callback(_requestResult, _requestData);
				}
			}
			catch (Exception exc)
			{
				Logger.LogError(LoggerModules.ConnectionHandler, string.Format("exception in request handler: {0}\n{1}", exc.Message, exc.StackTrace));
			}
		}

        /// <summary>
        /// The Windows editor uses WWW; every other platform, including other editors, uses
        /// URLClient.
        /// </summary>
        HttpClient GetHttpClient()
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
                return HttpClient.WWW;

            return HttpClient.UrlClient;
        }

        /// <summary>
        /// The default 15-second timeout reaches only the URLClient transport.
        /// </summary>
        IEnumerator SendHttpRequest(float timeoutInSeconds = 15)
        {
            switch(GetHttpClient())
            {
                case HttpClient.WWW:
                    yield return _coroutineFactory.StartCoroutine(() => SendRequestViaWWW());
                    break;
                case HttpClient.UrlClient:
                    yield return _coroutineFactory.StartCoroutine(() => SendRequestViaUrlClient(timeoutInSeconds));
                    break;
                case HttpClient.BestHttp:
                    yield return _coroutineFactory.StartCoroutine(() => SendRequestViaBestHttp());
                    break;
            }
        }

        IEnumerator SendRequestViaBestHttp()
        {
            HttpKey key = GetHttpKey();
            BestHTTP.HTTPMethods method = (key.Method == HttpKey.Methods.Get) ? BestHTTP.HTTPMethods.Get : BestHTTP.HTTPMethods.Post;

            BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new System.Uri(key.Url), method, (req, resp) => 
            {
            });

            // add headers
            foreach(KeyValuePair<string, string> kvp in key.Headers)
            {
                request.SetHeader(kvp.Key, kvp.Value);
            }

            // add body
            if (!key.Body.IsNullOrEmpty())
            {
                request.RawData = key.Body.ToByteArray();
            }
            
            request.ConnectTimeout = TimeSpan.FromSeconds(2);

            request.Send();

            yield return null;
        }

        Dictionary<string, string> GetHeaders()
        {
            return GetHeaders(_requestInfo);
        }

        /// <summary>
        /// Reads _requestInfo itself and can change it: on a non-GET request with an empty body,
        /// the body becomes a single space. The token header is always present and stays empty
        /// unless the request asked for a token.
        /// </summary>
        Dictionary<string, string> GetHeaders(RequestInfo requestInfo)
        {
            // add stuff to headers
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers[_keyToken] = string.Empty;

            if (_requestInfo.addToken && _dal != null)
            {
                headers[_keyToken] = _dal.LoadSyncInfo(_keyToken);
            }

            headers[_keyClientVersion] = GameApplication.ClientVersionForServer;

            if (_requestInfo.method == "GET")
            {
                headers["Content-Length"] = "0";
            }
            else
            {
                headers["Content-Length"] = _requestInfo.body.Length.ToString();

                if (!_requestInfo.body.IsNullOrEmpty())
                {
                    headers["Content-Type"] = "application/json";
                }
                else
                {
                    _requestInfo.body = " "; 
                }
            }

            // debugging
            string d = "\nHeaders: none";
            if (headers != null && headers.Count > 0)
            {
                d = "\nHeaders: ";

                foreach (string key in headers.Keys)
                {
                    d += "\"" + key + "\"=\"" + headers[key] + "\" ";
                }
            }

            return headers;
        }

        /// <summary>
        /// A GET passes null data; any other method sends the body as UTF-8 bytes. The progress
        /// coroutine starts without being awaited and watches the wwwRequest field set just before
        /// it.
        /// </summary>
        IEnumerator SendRequestViaWWW()
        {
            Dictionary<string, string> headers = GetHeaders();

            // use www
            if (_requestInfo.method == "GET")
            {
                wwwRequest = new WWW(_requestInfo.url, null, headers);
            }
            else
            {
                wwwRequest = new WWW(_requestInfo.url, encoding.GetBytes(_requestInfo.body), headers);
            }

            DebugLoadingView.SetText("___ www created, waiting for completion: " + wwwRequest.url);
            _coroutineFactory.StartCoroutine(() => EvaluateRequestProgress());

            // wait
            yield return wwwRequest;

            DebugLoadingView.SetText("___ www done:" + wwwRequest.url);

            // evaluate
            var enumerator = EvaluateRequestStatus(wwwRequest);
            while (enumerator.MoveNext()) yield return enumerator.Current;
        }
        
        /// <summary>
        /// Shared with EvaluateRequestProgress; each new WWW request replaces it.
        /// </summary>
        WWW wwwRequest;
        /// <summary>
        /// Shows the bytes downloaded once per frame until the request completes, and exits at once
        /// if no request exists.
        /// </summary>
        IEnumerator EvaluateRequestProgress()
        {
            if (wwwRequest == null)
                yield break;

            while (!wwwRequest.isDone)
            {
                DebugLoadingView.SetText("w progress: " + wwwRequest.bytesDownloaded);
                yield return new WaitForEndOfFrame();
            }
        }
        
        /// <summary>
        /// Counts the internet as available only when the test fetch completes with at least one
        /// byte.
        /// </summary>
        public IEnumerator CheckInternetConnectionViaWWW()
        {
            WWW wwwGoogle = new WWW(testInternetUrl);
            yield return wwwGoogle;
            _internetAvailable = wwwGoogle.isDone && wwwGoogle.bytesDownloaded > 0;
        }

        /// <summary>
        /// Checks in this order: a transport error, an error object in the body, no headers, a
        /// TTSTATUS header, then the status line. The first match sets _requestResult.
        /// </summary>
        IEnumerator EvaluateRequestStatus(WWW www)
        {
            if (www == null)
            {
                _requestResult = ConnectionHandler.RequestResult.CantReachServer;
                _requestData = string.Empty;
                yield break;
            }

            string statusHeaderKey = "STATUS";
            string ttStatusHeaderKey = "TTSTATUS";

            // The status line sits under "STATUS" on Apple platforms and under "NULL" on Android.
            // Other platforms fall through to searching all header values.
            switch(Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.IPhonePlayer:
                    statusHeaderKey = "STATUS";
                    break;

                case RuntimePlatform.Android:
                    statusHeaderKey = "NULL";
                    break;

                default:
                    statusHeaderKey = string.Empty;
                    break;
            }

            if (www.error != null)
            {
                // A completed request with zero bytes triggers a connectivity probe, which decides
                // between NoInternet (stop retrying) and CantReachServer (retry). Any other WWW
                // error counts as InternalServerError.
                if (www.isDone && www.bytesDownloaded == 0)
                {
                    Logger.LogWarning(LoggerModules.ConnectionHandler, "www.isDone && www.bytesDownloaded == 0 www.error=\"" + www.error + "\" realTime=" + DateTime.Now + " frameCount=" + GameApplication.Instance.FrameCount);
                    yield return _coroutineFactory.StartCoroutine(() => CheckInternetConnectionViaWWW());
					_requestData = www.error;

                    if (!_internetAvailable)
                    {
                        Logger.LogWarning(LoggerModules.ConnectionHandler, "Request result - no internet www.error=\"" + www.error + "\"realTime=" + DateTime.Now + " frameCount=" + GameApplication.Instance.FrameCount);
                        _requestResult = ConnectionHandler.RequestResult.NoInternet;
                    }
                    else
                    {
                        Logger.LogWarning(LoggerModules.ConnectionHandler, "Request result - can't reach server www.error=\"" + www.error + "\"realTime=" + DateTime.Now + " frameCount=" + GameApplication.Instance.FrameCount);
                        _requestResult = ConnectionHandler.RequestResult.CantReachServer;
                    }
                }
                else
                {
                    _requestResult = ConnectionHandler.RequestResult.InternalServerError;
                }
            }
            else
            {
                _requestData = www.text;

                // Checked before any status, so a body with an error object yields
                // OkWithErrorInside even on a 200 status.
                if (www.text.Contains("{\"error\":{"))
                {
                    _requestResult = RequestResult.OkWithErrorInside;
                }
                else if (www.responseHeaders == null || www.responseHeaders.Count == 0)
                {
                    _requestResult = ConnectionHandler.RequestResult.CantReachServer;
                }
                else if (www.responseHeaders.ContainsKey(ttStatusHeaderKey))
                {
                    // For example, "17" becomes ClientUpdateRequired. A value that is not a number
                    // makes int.Parse throw.
                    _requestResult = (RequestResult)int.Parse(www.responseHeaders[ttStatusHeaderKey]);

                    if (_requestResult == RequestResult.Continue)
                        _requestResult = RequestResult.Ok;
                }
                else
                {
                    string status = "";
                    
                    if (statusHeaderKey != string.Empty && www.responseHeaders.ContainsKey(statusHeaderKey))
                    {
                        status = www.responseHeaders[statusHeaderKey];
                        if (status == "HTTP/1.1 100 Continue" || status == "HTTP/1.1 200 OK")
                        {
                            _requestResult = ConnectionHandler.RequestResult.Ok;
                        }
                        else if (status == "HTTP/1.1 301 Moved Permanently")
                        {
                            _requestResult = ConnectionHandler.RequestResult.MovedPermanently;
                        }
                        else if (status == "HTTP/1.1 400 Bad Request")
                        {
                            _requestResult = ConnectionHandler.RequestResult.BadRequest;
                        }
                        else if (status == "HTTP/1.1 401 Unauthorized")
                        {
                            _requestResult = ConnectionHandler.RequestResult.UnAuthorized;
                        }
                        else if (status == "HTTP/1.1 404 Not Found")
                        {
                            _requestResult = ConnectionHandler.RequestResult.NotFound;
                        }
                        else if (status == "HTTP/1.1 500 Internal ServerError")
                        {
                            _requestResult = ConnectionHandler.RequestResult.InternalServerError;
                        }
                        else if (status == "HTTP/1.1 500 Internal Server Error")
                        {
                            _requestResult = ConnectionHandler.RequestResult.InternalServerError;
                        }
                        else
                        {
                            _requestResult = ConnectionHandler.RequestResult.InternalServerError;
                        }
                    }
                    else
                    {
                        // With no usable status key, any header whose value is one of these status
                        // lines decides the result, checked in this order.
                        if (www.responseHeaders.ContainsValue("HTTP/1.1 100 Continue") || www.responseHeaders.ContainsValue("HTTP/1.1 200 OK"))
                        {
                            _requestResult = ConnectionHandler.RequestResult.Ok;
                        }
                        else if (www.responseHeaders.ContainsValue("HTTP/1.1 301 Moved Permanently"))
                        {
                            _requestResult = ConnectionHandler.RequestResult.MovedPermanently;
                        }
                        else if (www.responseHeaders.ContainsValue("HTTP/1.1 400 Bad Request"))
                        {
                            _requestResult = ConnectionHandler.RequestResult.BadRequest;
                        }
                        else if (www.responseHeaders.ContainsValue("HTTP/1.1 401 Unauthorized"))
                        {
                            _requestResult = ConnectionHandler.RequestResult.UnAuthorized;
                        }
                        else if (www.responseHeaders.ContainsValue("HTTP/1.1 404 Not Found"))
                        {
                            _requestResult = ConnectionHandler.RequestResult.NotFound;
                        }
                        else if (www.responseHeaders.ContainsValue("HTTP/1.1 500 Internal ServerError"))
                        {
                            _requestResult = ConnectionHandler.RequestResult.InternalServerError;
                        }
                        else if (www.responseHeaders.ContainsValue("HTTP/1.1 500 Internal Server Error"))
                        {
                            _requestResult = ConnectionHandler.RequestResult.InternalServerError;
                        }
                        else
                        {
                            Debug.Log("Got response status: \"" + status + "\" (handling as internal server error)");
                            _requestResult = ConnectionHandler.RequestResult.InternalServerError;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike GetHeaders, it adds the token header only when asked, sets no Content-Length, and
        /// attaches the body and JSON content type only when the body is non-empty.
        /// </summary>
        HttpKey GetHttpKey(RequestInfo requestInfo)
        {
            HttpKey key = new HttpKey(requestInfo.url, requestInfo.method);

            if (requestInfo.addToken && _dal != null)
                key.Headers[_keyToken] = _dal.LoadSyncInfo(_keyToken);

            key.Headers[_keyClientVersion] = GameApplication.ClientVersionForServer;

            if (!string.IsNullOrEmpty(requestInfo.body))
            {
                key.Headers["Content-Type"] = "application/json";
                key.Body = requestInfo.body;
            }

            return key;
        }

        HttpKey GetHttpKey()
        {
            return GetHttpKey(_requestInfo);
        }

        /// <summary>
        /// Copies the method, headers and body of the key into a URLClient request.
        /// </summary>
        HTTPRequest GetHttpRequest(HttpKey key)
        {
            HTTPRequest request = new HTTPRequest(key.Url);
            request.method = key.Method.ToString();

            foreach (KeyValuePair<string, string> kvp in key.Headers)
                request.SetHeader(kvp.Key, kvp.Value);

            request.SetContentString(key.Body, null, null);

            return request;
        }

        /// <summary>
        /// DefaultConnectionTimeout is static. It is set before each request because the probe
        /// leaves it at 5 seconds. The client is disposed only after its reply has been evaluated.
        /// </summary>
        IEnumerator SendRequestViaUrlClient(float timeoutInSeconds)
		{
            HttpKey key = GetHttpKey();
            HTTPRequest httpRequest = GetHttpRequest(key);

            HTTPClient.DefaultConnectionTimeout = timeoutInSeconds;

			HTTPClient client = new HTTPClient(httpRequest);

            // wait
			var waiter = client.WaitUntilDone();
			while (waiter.MoveNext()) yield return waiter.Current;

            // evaluate
			waiter = EvaluateRequestStatus(client);
			while (waiter.MoveNext()) yield return waiter.Current;

            client.Dispose();
        }

        /// <summary>
        /// Internet counts as available only with a response that has a content length other than
        /// 0.
        /// </summary>
        IEnumerator CheckInternetConnectionViaUrlClient()
		{
            DebugLoadingView.SetText("check internet connection");
            HTTPClient.DefaultConnectionTimeout = 5;
			HTTPClient client = new HTTPClient(testInternetUrl);
            client.Start();

			yield return _coroutineFactory.StartCoroutine(() => client.WaitUntilDone());

			_internetAvailable = client.IsDone && client.Response != null && client.Response.ReceivedContentLength != 0;
            DebugLoadingView.SetText("check internet connection done, result: " + _internetAvailable);
            client.Dispose();
        }

		/// <summary>
		/// Records the outcome and also sends the message to the debug view and the log.
		/// </summary>
		void SetEvaluateRequestError(RequestResult result, string message)
		{
			string errorString = "EvaluateRequestStatus: " + message;
			DebugLoadingView.SetError(errorString);
			Logger.LogWarning(LoggerModules.ConnectionHandler, errorString);
			_requestResult = result;
		}

		/// <summary>
		/// Without a response, error code 13 gives NoInternet, code 15 runs a probe, and any other
		/// code or a missing error object gives CantReachServer. With a response, its status code
		/// becomes the result unless a later check overrides it.
		/// </summary>
		IEnumerator EvaluateRequestStatus(HTTPClient client)
		{
			if (client.Response == null)
			{
				if (client.Error != null)
				{
					_requestData = client.Error.ToString();

					switch (client.Error.Code)
					{
						case 13L:
							SetEvaluateRequestError(RequestResult.NoInternet, "no internet (urlClient)");
							break;

						case 15L:
							// The timed-out client is disposed before the probe opens its own
							// connection.
							client.Dispose();
							SetEvaluateRequestError(RequestResult.TimeOut, "connection timeout, will check interent connection");
							yield return _coroutineFactory.StartCoroutine(() => CheckInternetConnectionViaUrlClient());

							if (!_internetAvailable)
							{
								SetEvaluateRequestError(RequestResult.NoInternet, "internet connection test failed");
							}
							else
							{
								SetEvaluateRequestError(RequestResult.TimeOut, "internet is availabe but server is not");
							}
							break;

						default:
							SetEvaluateRequestError(RequestResult.CantReachServer, "can't reach server, error: " + client.Error.Code);
							break;
					}
				}
				else
				{
					_requestData = "Unknown Error";
					SetEvaluateRequestError(RequestResult.CantReachServer, "unknown error");
				}
                yield break;
            }

			// For example, a 404 reply becomes NotFound and a 514 reply becomes PlayerNotFound.
			_requestResult = (RequestResult)client.Response.StatusCode;
            if (_requestResult == RequestResult.Continue) _requestResult = RequestResult.Ok;

            // A reply with status 200 but no content is reported as NoInternet, which SendRequest
            // does not retry.
            if (client.Response.ReceivedContentLength == 0)
            {
				SetEvaluateRequestError(RequestResult.NoInternet, "no data in response");
				yield break;
            }
				
            try
            {
                _requestData = client.Response.ContentToString(null);

                if (_requestData.IsNullOrEmpty())
                {
					SetEvaluateRequestError(RequestResult.NoInternet, "no data in response");
					yield break;
                }
            }
            catch (Exception e)
            {
				SetEvaluateRequestError(RequestResult.NoInternet, "exception in parse: " + e.ToString());
				yield break;
            }

            // An error reported next to a readable response overrides its status with
            // InternalServerError, so SendRequest retries it.
            if (client.Error != null)
            {
				Logger.LogError(LoggerModules.ConnectionHandler, "Got error from connection attempt: " + client.Error.ToString());
				_requestResult = RequestResult.InternalServerError;
				yield break;
            }

            // Matches the same error marker as the WWW evaluator, so both transports report
            // server-side errors the same way.
            if (_requestData.Contains("{\"error\":{"))
			{
				_requestResult = RequestResult.OkWithErrorInside;
				yield break;
			}

			// Any non-empty reply without an error object keeps the status read above.
        }

		#endregion
	}
}
