/*
 * Tutorial step that waits for the player to close the closet popup, then pans the camera to the
 * left of the screen. It shows a hand on the close button and listens for the closet's
 * toggle-animation event. Toggles that end open are ignored. A completed close unsubscribes that
 * handler and hands control to the camera mover's completion event, which ends the step.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialCloseClosetCommand : TutorialStepCommand
    {
        private InnerPopUpOpenClose _openClose;
        public TutorialCloseClosetCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();
            ShowHand(TutorialHand.Location.CloseButton);

            _openClose = GameObject.FindObjectOfType<TutorialHomeRefs>().closetOpenClose;
            _openClose.OnToggleAnimCompleteEvent += HandleOnToggleAnimCompleteEvent;
        }


        private void HandleOnToggleAnimCompleteEvent(bool isOpen)
        {
            // Only a toggle that ends closed moves the step on, so the player opening the closet
            // again leaves the subscription in place.
            if (isOpen == false)
            {
                _openClose.OnToggleAnimCompleteEvent -= HandleOnToggleAnimCompleteEvent;
                var cameraMover = GameObject.FindObjectOfType<MoveCameraToPoint>();
                cameraMover.OnCameraMoveCompleteEvent += HandleOnCameraMoveCompleteEvent;
                // The camera-complete handler unsubscribes itself and calls ExecuteFinalStep.
                cameraMover.MoveToScreenLeft();                
            }
        }

        private void HandleOnCameraMoveCompleteEvent()
        {
            var cameraMover = GameObject.FindObjectOfType<MoveCameraToPoint>();
            cameraMover.OnCameraMoveCompleteEvent -= HandleOnCameraMoveCompleteEvent;
            ExecuteFinalStep();
        }
    }
}
