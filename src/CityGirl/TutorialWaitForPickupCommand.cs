/*
 * Tutorial step that waits for the player to collect a pending reward. It hides the conversation
 * and shows a tooltip. A hand points at the reward where it lands and is hidden when the collect
 * animation starts. The step finishes once the reward is collected.
 */
using strange.extensions.command.impl;
using UnityEngine;
using strange.extensions.context.api;

namespace TabTale.CityGirl
{
	public class TutorialWaitForPickupCommand : TutorialStepCommand
	{
		[Inject]
		public CollectPendingRewardSignal collectPendingRewardSignal { get; set; } 

		[Inject]
		public RewardLandSignal rewardLandSignal { get; set; } 

		[Inject]
		public RewardStartCollectAnimSignal rewardStartCollectAnimSignal { get; set; } 


		public override void DoExecute ()
		{
			base.DoExecute ();

			HideConversation ();
			ShowTooltip ();

			collectPendingRewardSignal.AddListener (OnRewardCollected);
			rewardLandSignal.AddListener (OnRewardLanded);
			rewardStartCollectAnimSignal.AddListener (OnRewardStartCollectAnim);
		}

		private void OnRewardLanded (Vector3 position)
		{
			// Each handler unsubscribes itself first, so it reacts only to the first event of its
			// kind.
			rewardLandSignal.RemoveListener (OnRewardLanded);
			
			TutorialHand hand = GetHand (TutorialHand.Location.CollectCash);
			hand.transform.position = new Vector3 (position.x, position.y, position.z);
			// Moved to the last sibling so the hand draws above its sibling UI elements.
			hand.transform.SetAsLastSibling ();
			ShowHand (TutorialHand.Location.CollectCash, 0f);
		}

		private void OnRewardStartCollectAnim ()
		{
			rewardStartCollectAnimSignal.RemoveListener (OnRewardStartCollectAnim);
			HideActiveHand ();
		}

		private void OnRewardCollected (int id)
		{
			collectPendingRewardSignal.RemoveListener (OnRewardCollected);

			ExecuteFinalStep ();
		}

        /// <summary>
        /// Clears whichever of the three subscriptions are still active, along with the base
        /// listeners.
        /// </summary>
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            collectPendingRewardSignal.RemoveListener(OnRewardCollected);
            rewardLandSignal.RemoveListener(OnRewardLanded);
            rewardStartCollectAnimSignal.RemoveListener(OnRewardStartCollectAnim);
        }

        protected override void ExecuteFinalStep()
		{
			HideTooltip ();
			base.ExecuteFinalStep();
		}
	}
}
