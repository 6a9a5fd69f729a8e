/*
 * Tutorial step in which the player fills one work action button. DoExecute opens the button named
 * by the step target, set up from the TutorialJob action with that id. It then shows the help
 * conversation and points the hand at the button. When the button opens, the tooltip and the HUD
 * energy element appear. Filling the button ends the step through ExecuteFinalStep.
 */
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl {
    // =======================================================================
    public class TutorialActionButtonCommand : TutorialStepCommand {
        [Inject] public JobConfigModel jobConfigModel { get; set; }

        private EnergyActionButtonView _actionButton;

        public override void DoExecute() {
            base.DoExecute();

            ShowActionButton();
            ShowHelpConversation();

            ShowHand(TutorialHand.Location.Action1);
        }

        private void ShowActionButton() {
            var workView = Object.FindObjectOfType<WorkSceneView>();

            var actionButtonId = tutorialStepData.target;
            var jobConfig = jobConfigModel.GetConfig("TutorialJob", true);
            var actionConfig = jobConfig.actions.FirstOrDefault(item => item.id == actionButtonId);

            _actionButton = workView.ButtonById(actionButtonId);
            // The handlers are attached before OpenActionButtonView, so an open event raised
            // during that call still reaches them.
            _actionButton.OnOpenedEvent += HandleActionButtonOpen;
            _actionButton.OnActionFillEvent += HandleActionFillEvent;
            workView.OpenActionButtonView(actionButtonId, actionConfig.clicks, actionConfig.text, "JobActionButtonClickReward", "JobActionButtonFinishReward", 0);
        }

        private void HandleActionFillEvent(ActionButtonView obj) {
            // Each handler removes itself first, so a repeated event cannot finish the step twice.
            _actionButton.OnActionFillEvent -= HandleActionFillEvent;

            ExecuteFinalStep();
        }

        private void HandleActionButtonOpen(ActionButtonView obj) {
            _actionButton.OnOpenedEvent -= HandleActionButtonOpen;

            ShowTooltip();
            ShowUIElement("HudEnergy");
        }
    }
}
