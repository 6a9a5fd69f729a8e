/*
 * Asks the social sync service to refresh Facebook friends, but only when the social network
 * reports a logged-in and verified user.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class OnSocialNetworkInitCommand : Command
	{
		[Inject]
		public ISocialNetworkService socialNetworkService { get; set; }
		[Inject]
		public SocialSyncService socialSync { get; set; }
		
		public override void Execute ()
		{
			if (socialNetworkService.IsLoggedInAndVerified)
			{
				socialSync.SendRefreshFacebookFriendsRequest();
			}
		}
	}
}
