/*
 * Shows a tooltip on execution, then follows the party-is-set dialog through the modal signals:
 * its opening optionally shows a hand on it, and its closing hides the hand and finishes the step.
 * Modals with any other id are ignored by both handlers.
 */
using UnityEngine;
namespace TabTale.CityGirl
{
    public class TutorialStepPartySetDialogCommand : TutorialStepCommand
    {
        [Inject]
        public ModalOpenedSignal modalOpenedSignal { get; set; }
        [Inject]
        public ModalClosedSignal modalClosedSignal { get; set; }

        public override void DoExecute()
        {
            base.DoExecute();

            modalOpenedSignal.AddListener(OnModalOpen);
            modalClosedSignal.AddListener(OnModalClosed);

            ShowTooltip();

        }

        #region modals
        private void OnModalOpen(string id)
        {
            if (id == "Party/PartyIsSetDialog")
            {

				if (tutorialStepData.showHelpHand) {
					ShowHand (TutorialHand.Location.CreatePartySetDialog);
				}
            }
        }

        private void OnModalClosed(string id)
        {
            if (id == "Party/PartyIsSetDialog")
            {
                HideActiveHand();
                ExecuteFinalStep();
            }
        }
        #endregion
        /// <summary>
        /// Removes both modal listeners added in DoExecute along with the base listeners.
        /// </summary>
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            modalOpenedSignal.RemoveListener(OnModalOpen);
            modalClosedSignal.RemoveListener(OnModalClosed);
        }

    }
}
