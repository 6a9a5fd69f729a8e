/*
 * Tutorial step that teaches scrolling before an action. DoExecute listens for drag changes and
 * opens the action button named by the step target, using the TutorialJob2 config. It shows the
 * help conversation, the tooltip and a hand at the scroll spot. A finished drag hides the scroll
 * arrow and moves the hand to the action. Completing the action ends the step.
 */
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl {
    // =======================================================================
    public class TutorialActionButtonScrollCommand : TutorialStepCommand {
        [Inject] public JobConfigModel jobConfigModel { get; set; }
        [Inject] public DragChangedSignal dragChangedSignal { get; set; }

        private EnergyActionButtonView _actionButton;

        public override void DoExecute() {
            base.DoExecute();

            dragChangedSignal.AddListener(OnDragChanged);

            ShowActionButton();
            ShowHelpConversation();

            ShowTooltip();
            ShowHand(TutorialHand.Location.Scroll);
        }

        private void OnDragChanged(bool didFinish) {
            // Unfinished drag updates are ignored. The first finished drag removes the listener,
            // so the arrow and hand change only once.
            if (didFinish) {
                dragChangedSignal.RemoveListener(OnDragChanged);

                _elementsManager.GetElement("ScrollArrow").SetActive(false);

                ShowHand(TutorialHand.Location.Action2);
            }
        }

        private void ShowActionButton() {
            var workView = Object.FindObjectOfType<WorkSceneView>();

            var actionButtonId = tutorialStepData.target;
            var jobConfig = jobConfigModel.GetConfig("TutorialJob2", true);
            var actionConfig = jobConfig.actions.FirstOrDefault(item => item.id == actionButtonId);

            _actionButton = workView.ButtonById(actionButtonId);
            _actionButton.OnOpenedEvent += HandleActionButtonOpen;
            // This step ends on OnActionCompleteEvent, not on OnActionFillEvent as
            // TutorialActionButtonCommand does.
            _actionButton.OnActionCompleteEvent += HandleActionFillEvent;
            workView.OpenActionButtonView(actionButtonId, actionConfig.clicks, actionConfig.text, "JobActionButtonClickReward", "JobActionButtonFinishReward", 0);
        }

        private void HandleActionFillEvent(ActionButtonView obj) {
            _actionButton.OnActionCompleteEvent -= HandleActionFillEvent;
            ExecuteFinalStep();
        }

        private void HandleActionButtonOpen(ActionButtonView obj) {
            _actionButton.OnOpenedEvent -= HandleActionButtonOpen;
            // The tooltip is shown again once the button opens, after DoExecute has already shown
            // it.
            ShowTooltip();
        }
    }
}
