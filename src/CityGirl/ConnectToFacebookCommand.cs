/*
 * Starts a Facebook login through the social network service. It requests the user_friends
 * permission only when the service reports that it is still needed, and passes null otherwise.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class ConnectToFacebookCommand : Command
	{
		// Injects
		[Inject]	public ISocialNetworkService facebookService	{ get; set; }
		// Injects
		
		public override void Execute()
		{
			if(facebookService.NeedsToAddUserFriendsPermission) {
				facebookService.Login("user_friends");
			}
			else {
				facebookService.Login(null);
			}
		}
	}
	
}
