using LitJson;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Links the player to a social network (Facebook, Play Services, Game Center) on the game
	/// server, refreshes the Facebook friends there, and switches to another saved game when the
	/// network account already belongs to one.
	/// </summary>
	public class SocialSyncService
	{
		[Inject] public DAL dal { get; set; }
		[Inject] public ModelSyncService modelSync { get; set; }
		[Inject] public SocialStateModel socialStateModel { get; set; }
		[Inject] public ISocialNetworkService socialNetworkService { get; set; }
		[Inject] public SocialNetworkServerVerificationCompleteSignal verificationCompleteSignal { get; set; }
		[Inject] public ConnectionAllowUserToSwitchUserSignal allowUserToSwitchUserSignal { get; set; }
		[Inject] public ConnectionAllowUserToStartNewGameSignal allowUserToStartNewGameSignal { get; set; }
		[Inject] public ToggleLoadingDialogSignal toggleLoadingDialogSignal { get; set; }

		private ConnectionHandler _connectionHandler;

		/// <summary>
		/// Whether the last connect that the server verified linked the network for the first time.
		/// </summary>
		public bool LastConnectWasFirst { get; private set; }

		[PostConstruct]
		public void Init()
		{
			_connectionHandler = new ConnectionHandler();
			_connectionHandler.Init(dal, GameApplication.Instance.CoroutineFactory);
		}

		/// <summary>
		/// A Facebook user other than the one this game is linked to is offered a new game instead;
		/// otherwise the server links the account, or answers with the player it already belongs to.
		/// </summary>
		public void ConnectToNetwork(SocialConnectData data)
		{
			string linkedFacebookId = socialStateModel.GetState().facebookId;
			if (data.network == SocialStateData.Network.Facebook && !string.IsNullOrEmpty(linkedFacebookId) && linkedFacebookId != data.userId)
			{
				NewSocialPlayerData newUser = new NewSocialPlayerData();
				newUser.id = data.userId;
				newUser.socialType = data.network;
				allowUserToStartNewGameSignal.Dispatch(newUser);
				return;
			}

			// A Facebook connect waits behind the loading dialog until the server has answered.
			if (data.network == SocialStateData.Network.Facebook)
				toggleLoadingDialogSignal.Dispatch(new ToggleDialogData(true, false));
			GameApplication.Instance.CoroutineFactory.StartCoroutine(() =>
				_connectionHandler.SendRequest(ConnectionHandler.RequestType.ConnectToSocialNetwork,
					(result, response) => OnConnectResponse(data, result, response), string.Empty, data));
		}

		private void OnConnectResponse(SocialConnectData data, ConnectionHandler.RequestResult result, string response)
		{
			if (result != ConnectionHandler.RequestResult.Ok)
			{
				Logger.LogWarning(LoggerModules.Facebook, "Connect to " + data.network + " failed: " + result);
				verificationCompleteSignal.Dispatch(data.network, false);
				return;
			}

			JsonData json = string.IsNullOrEmpty(response) ? null : JsonMapper.ToObject(response);
			string ownerId = Read(json, "playerId");
			if (!string.IsNullOrEmpty(ownerId) && ownerId != PlayerId.Get("0"))
			{
				NewSocialPlayerData owner = new NewSocialPlayerData();
				owner.id = ownerId;
				owner.name = Read(json, "name");
				int level;
				int.TryParse(Read(json, "level"), out level);
				owner.level = level;
				owner.socialType = data.network;
				allowUserToSwitchUserSignal.Dispatch(owner);
				return;
			}

			LastConnectWasFirst = data.firstTimeConnect;
			if (data.network == SocialStateData.Network.Facebook)
			{
				socialStateModel.SetFacebookId(data.userId);
			}
			verificationCompleteSignal.Dispatch(data.network, true);
		}

		private static string Read(JsonData json, string key)
		{
			if (json == null || !json.IsObject || !json.Keys.Contains(key) || json[key] == null)
				return string.Empty;
			return json[key].ToString();
		}

		/// <summary>
		/// Forgets the link on this device; the server keeps it.
		/// </summary>
		public void Disconnect(SocialStateData.Network network)
		{
			if (network == SocialStateData.Network.Facebook)
			{
				socialStateModel.SetFacebookId(string.Empty);
			}
		}

		/// <summary>
		/// Has the server make the player's Facebook friends her friends; they arrive with the
		/// next sync, which starts at once.
		/// </summary>
		public void SendRefreshFacebookFriendsRequest()
		{
			RefreshFriendsRequestData request = new RefreshFriendsRequestData(PlayerId.Get("0"), socialNetworkService.UserId, socialNetworkService.UserToken);
			GameApplication.Instance.CoroutineFactory.StartCoroutine(() =>
				_connectionHandler.SendRequest(ConnectionHandler.RequestType.RefreshFacebookFriends, (result, response) =>
				{
					if (result == ConnectionHandler.RequestResult.Ok)
						modelSync.ForceImmediateSync();
					else
						Logger.LogWarning(LoggerModules.Facebook, "Refresh Facebook friends failed: " + result);
				}, string.Empty, request));
		}

		/// <summary>
		/// Restarts the game as the given player ("0" starts a new game).
		/// </summary>
		public void SwitchUser(string playerId)
		{
			modelSync.SwitchUserAndRestartFlow(playerId);
		}
	}
}
