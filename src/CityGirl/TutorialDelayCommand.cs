/*
 * Waits the number of seconds given by the step's target string, then finishes the step; an
 * unparsable target gives a zero delay.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialDelayCommand : TutorialStepCommand
    {
        public TutorialDelayCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();
            float delay = 0f;

            float.TryParse(tutorialStepData.target, out delay);

            LeanTween.delayedCall(delay, ExecuteFinalStep);
        }
    }
}
