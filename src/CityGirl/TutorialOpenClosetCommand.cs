/*
 * Tutorial step that shows a tooltip and a hand on the closet, then waits for the closet popup to
 * finish opening. Toggles that end closed are ignored. On open it unsubscribes, dispatches the
 * avatar-reached-destination signal and finishes the step.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialOpenClosetCommand : TutorialStepCommand
    {
        [Inject]
        public AvatarReachedDestinationSignal avatarReachedDestinationSignal { get; set; }

        private InnerPopUpOpenClose _openClose;
        public TutorialOpenClosetCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();
            ShowTooltip();
            ShowHand(TutorialHand.Location.Closet);

            _openClose = GameObject.FindObjectOfType<TutorialHomeRefs>().closetOpenClose;
            _openClose.OnToggleAnimCompleteEvent += HandleOnToggleAnimCompleteEvent;
        }


        private void HandleOnToggleAnimCompleteEvent(bool isOpen)
        {
            if (isOpen == true)
            {
                _openClose.OnToggleAnimCompleteEvent -= HandleOnToggleAnimCompleteEvent;
                avatarReachedDestinationSignal.Dispatch();
                ExecuteFinalStep();
            }
        }
    }
}
