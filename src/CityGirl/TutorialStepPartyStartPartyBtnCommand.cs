/*
 * Optionally points a hand at the start-party button, shows a tooltip, and finishes the step when
 * the end-party-setup signal fires, hiding the hand first.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialStepPartyStartPartyBtnCommand : TutorialStepCommand
    {
        [Inject]
        public EndPartySetupSignal endPartySetupSignal { get; set; }

        public override void DoExecute()
        {
            base.DoExecute();

			if (tutorialStepData.showHelpHand) {
				ShowHand(TutorialHand.Location.CreatePartyStartParty);
			}

            endPartySetupSignal.AddListener(StartPartyClicked);

            ShowTooltip();
        }

        void StartPartyClicked()
        {
            HideActiveHand();
            ExecuteFinalStep();
        }

        /// <summary>
        /// Removes the end-party-setup listener added in DoExecute.
        /// </summary>
        protected override void RemoveListeners()
        {
            endPartySetupSignal.RemoveListener(StartPartyClicked);
        }
    }
}
