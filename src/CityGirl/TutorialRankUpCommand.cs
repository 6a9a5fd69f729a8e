/*
 * Tutorial step that finishes when the pickup-rewards signal fires. AddOnce registers the handler
 * for a single dispatch, so no RemoveListeners override is needed.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialRankUpCommand : TutorialStepCommand
    {
        [Inject]
        public GivePickupRewardsSignal givePickupRewardsSignal { get; set; }

        public TutorialRankUpCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();
            givePickupRewardsSignal.AddOnce(OnRankUpRewardPressed);
        }

        private void OnRankUpRewardPressed(PickupRewardData data)
        {
            ExecuteFinalStep();
        }
    }
}
