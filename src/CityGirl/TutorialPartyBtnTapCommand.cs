/*
 * Tutorial step that enables the party button, points a hand at it and finishes on the
 * start-party-setup signal, whatever its opening flag. The handler is detached in RemoveListeners
 * rather than inside the handler itself.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialPartyBtnTapCommand : TutorialStepCommand
    {
        [Inject]
        public StartPartySetupSignal startPartySetupSignal { get; set; }

        public TutorialPartyBtnTapCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();

            Object.FindObjectOfType<PartyButtonView>().SetEnabled();
            startPartySetupSignal.AddListener(PartyButtonClicked);
            ShowHand(TutorialHand.Location.CreatePartyButton);
        }

        private void PartyButtonClicked(bool opening)
        {
            ExecuteFinalStep();                       
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            startPartySetupSignal.RemoveListener(PartyButtonClicked);
        }
    }
}
