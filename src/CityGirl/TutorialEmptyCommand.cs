/*
 * A tutorial step with no action of its own: it runs the base setup, then finishes at once.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialEmptyCommand : TutorialStepCommand
    {
        public TutorialEmptyCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();

            ExecuteFinalStep();
        }
    }
}
