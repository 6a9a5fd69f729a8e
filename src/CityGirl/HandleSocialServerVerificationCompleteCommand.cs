/*
 * The command acts on the injected network and outcome. For networks other than Facebook it only
 * reports a success to analytics, always without a reward. For Facebook it hides the loading
 * dialog, may grant the reward, and then signals the result.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Ends a social connect: the Facebook service learns the outcome, the first Facebook link
	/// earns the "FacebookReward", and analytics hears of a success.
	/// </summary>
	public class HandleSocialServerVerificationCompleteCommand : Command
	{
		[Inject] public SocialStateData.Network network { get; set; }
		[Inject] public bool success { get; set; }
		[Inject] public SocialSyncService socialSync { get; set; }
		[Inject] public RewardConfigModel rewardConfigModel { get; set; }
		[Inject] public CollectRewardsSignal collectRewardsSignal { get; set; }
		[Inject] public FacebookVerificationWithServerCompleteSignal facebookVerificationSignal { get; set; }
		[Inject] public DeltaDNASocialServerVerificationSignal deltaDNAVerificationSignal { get; set; }
		[Inject] public ToggleLoadingDialogSignal toggleLoadingDialogSignal { get; set; }

		public override void Execute()
		{
			if (network != SocialStateData.Network.Facebook)
			{
				if (success)
					deltaDNAVerificationSignal.Dispatch(network, false);
				return;
			}

			// The loading dialog is hidden whether or not the connect succeeded.
			toggleLoadingDialogSignal.Dispatch(new ToggleDialogData(false, false));
			// The reward needs both a success and socialSync reporting the connect as its first; a
			// failed connect or a repeat connect gets none.
			bool gotReward = success && socialSync.LastConnectWasFirst;
			if (gotReward)
				collectRewardsSignal.Dispatch(rewardConfigModel.GetReward("FacebookReward"));
			// Collection of the reward is dispatched before this signal, so its listeners run
			// after the reward was requested.
			facebookVerificationSignal.Dispatch(success);
			if (success)
				deltaDNAVerificationSignal.Dispatch(network, gotReward);
		}
	}
}
