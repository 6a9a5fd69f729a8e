/*
 * Handles the keep-current-game answer from a conflict dialog. For a Facebook conflict it logs out
 * of the social network service; for any other network it does nothing.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class KeepPlayingWithSameNetworkCommand : Command
	{
		// Injects
		[Inject]	public ConflictData					conflictData		{ get; set; }
		[Inject]	public ISocialNetworkService				iSocialNetworkService	{ get; set; }
		[Inject]	public KeepPlayingWithSameNetworkSignal	keepPlayingWithSameNetworkSignal	{ get; set; }
		// Injects
		
		public override void Execute()
		{
			SocialStateData.Network network = conflictData.socialNetwork;
			switch (network) {
			
				case SocialStateData.Network.Facebook : {
					iSocialNetworkService.Logout();
					break;
				}
				
			}
			
		}


	}
}
