using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	/// <summary>
	/// After a Facebook login, has the game server link the Facebook user to the player.
	/// </summary>
	public class SocialNetworkAuthenticateCommand : Command
	{
		[Inject] public SocialLoginResult result { get; set; }
		[Inject] public string userId { get; set; }
		[Inject] public ISocialNetworkService socialNetworkService { get; set; }
		[Inject] public SocialStateModel socialStateModel { get; set; }
		[Inject] public SocialSyncService socialSync { get; set; }

		public override void Execute()
		{
			// A player already verified with this user needs no new link.
			if (result != SocialLoginResult.Connected || socialNetworkService.IsLoggedInAndVerified)
				return;

			SocialConnectData data = new SocialConnectData();
			data.network = SocialStateData.Network.Facebook;
			data.userId = userId;
			data.userToken = socialNetworkService.UserToken;
			data.firstTimeConnect = string.IsNullOrEmpty(socialStateModel.GetState().facebookId);
			data.initiatedByUser = socialStateModel.WaitingForSocialLogin;
			socialSync.ConnectToNetwork(data);
		}
	}
}
