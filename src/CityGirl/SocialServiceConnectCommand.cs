/*
 * When the platform social service is authenticated, asks the social sync service to connect its
 * social id. The id is tagged PlayServices on Android and GameCenter on every other platform; when
 * the service is not authenticated, nothing happens.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class SocialServiceConnectCommand : Command
	{
		// Injects
		[Inject]	public ISocialService	socialService   { get; set; }
		[Inject]	public SocialSyncService socialSync { get; set; }
		// Injects
		
		public override void Execute()
		{
			if (!socialService.IsAuthenticated) return;
			
			SocialConnectData data = new SocialConnectData();
			data.userId = socialService.SocialId;
			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
				data.network = SocialStateData.Network.PlayServices;
			} else {
				data.network = SocialStateData.Network.GameCenter;
			}
			socialSync.ConnectToNetwork(data);
		}
	}
}
