/*
 * Registers the target modal's handle after the base step has attached its listeners, so the
 * opening is observed.
 */
namespace TabTale.CityGirl
{
    public class TutorialModalCommand : TutorialModalClosedCommand
    {
        public TutorialModalCommand():base()
        {

        }

        public override void DoExecute()
        {
            base.DoExecute();
            modalityManager.Add(new AppModalHandle(tutorialStepData.target), false);
        }
    }
}
