/*
 * Finds the side mission view with a fixed id, points a hand at the mission reward, and finishes
 * the tutorial step when that view reports a collect-reward click.
 */
using UnityEngine;
using System.Linq;

namespace TabTale.CityGirl
{
    public class TutorialStepPartyCollectRewardCommand : TutorialStepCommand
    {
        [Inject]
        public StartPartySetupSignal startPartySetupSignal { get; set; }

        public override void DoExecute()
        {
            base.DoExecute();
            // First throws if no SideMissionView with this id is in the scene, so the mission
            // panel must be present before this step runs.
            var sideMissionView = FindObjectsOfType<SideMissionView>().First(x => x.GetId() == "PlanFirstParty_WithoutMeetupNew");
            sideMissionView.CollectRewardClickEvent += RewardButtonClicked;
            
			ShowHand(TutorialHand.Location.MissionReward);
        }


        void RewardButtonClicked(string missionId, Vector3 position)
        {
            ExecuteFinalStep();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
        }
    }
}
