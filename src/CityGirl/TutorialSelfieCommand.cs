/*
 * Runs the selfie tutorial step through the HUD's energy action button. The button gets cost 1 and
 * reward id SelfieReward. Opening it dispatches ToggleMissionViewSignal with null and false.
 * Filling it hides the hand and plays selfie animations on the local avatar and the first listed
 * NPC, then finishes the step after a delay.
 */
using System;
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;

namespace TabTale.CityGirl {
    public class TutorialSelfieCommand : TutorialStepCommand {
        
        
        public TutorialSelfieCommand() {
        }
        
        #region Dependencies
        [Inject]
        public ToggleMissionViewSignal toggleMissionViewSignal { get; set; }
        
        #endregion
        #region Members

        private EnergyActionButtonView _actionButton;
        #endregion
        public override void DoExecute () {
            base.DoExecute ();

            _actionButton = _elementsManager.GetElement ("ActionButton").GetComponent<EnergyActionButtonView> ();
            _actionButton.fillRewardId = "SelfieReward";
            _actionButton.SetCost (1);
            _actionButton.OnOpenedEvent += OnActionClick;
            _actionButton.OnActionFillEvent += OnActionFill;

            ShowHand (TutorialHand.Location.Selfie);
        }

        void OnActionFill (ActionButtonView obj) {
            HideActiveHand();
            DoSelfie();
        }

        void OnActionClick (ActionButtonView obj) {
           toggleMissionViewSignal.Dispatch(null,false);
        }

        void DoSelfie () {
            var localPlayerAvatar = UnityEngine.Object.FindObjectOfType<LocalPlayerAvatar> ();
            localPlayerAvatar.GetComponent<Animator> ().SetTrigger("Selfie");
            _conversationController.npcsList[0].Npc.GetComponent<Animator> ().SetTrigger("NPC_SelfiePose");
                
            // ExecuteFinalStep is not called at once but after a 5-second delayed call, so the
            // step ends that long after the fill.
            LeanTween.delayedCall(5, ExecuteFinalStep);
        }

        protected override void RemoveListeners () {
            base.RemoveListeners ();
            // Both button subscriptions from DoExecute are removed here; neither handler
            // unsubscribes itself.
            _actionButton.OnActionFillEvent -= OnActionFill;
            _actionButton.OnOpenedEvent -= OnActionClick;
        }
        
    }
}
