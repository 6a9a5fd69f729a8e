/*
 * Fetches user details when the Facebook user is verified. Otherwise, if the SDK is logged in
 * while the state model still waits for a social login, it dispatches a login result. It always
 * clears the waiting flag afterwards.
 */
using TabTale.CityGirl;
using strange.extensions.command.impl;
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl
{
public class RequestSocialNetworkUserDetailsCommand : Command
{
	[Inject]
	public ISocialNetworkService socialNetworkService { get; set; }
	[Inject]
	public SocialStateModel socialStateModel { get; set; }
    [Inject]
    public SocialNetworkLoginCompletedSignal loginCompletedSignal { get; set; }

	public override void Execute()
	{
		if(socialNetworkService.IsLoggedInAndVerified) 
		{
            socialNetworkService.RequestUserDetails();
		} 
		//should only happened right after we come back from the FB dialog away app
		else if(socialNetworkService.IsLoggedIn && socialStateModel.WaitingForSocialLogin)
		{
            // IsLoggedIn is already true in this branch, so this always dispatches Connected.
            loginCompletedSignal.Dispatch(socialNetworkService.IsLoggedIn ? SocialLoginResult.Connected : SocialLoginResult.Failed, socialNetworkService.UserId);
		}
		socialStateModel.WaitingForSocialLogin = false;
	}
}
}
