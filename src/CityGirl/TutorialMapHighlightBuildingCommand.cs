/*
 * Tutorial step that finishes as soon as a map zoom starts. The listener removes itself on the
 * first zoom, and RemoveListeners also removes it when the step is torn down.
 */
namespace TabTale.CityGirl
{
    public class TutorialMapHighlightBuildingCommand : TutorialStepCommand
    {
        [Inject]
        public ZoomStartedSignal zoomStartedSignal { get; set; }

        public TutorialMapHighlightBuildingCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();
            zoomStartedSignal.AddListener(OnZoomStart);
        }

        private void OnZoomStart()
        {
            zoomStartedSignal.RemoveListener(OnZoomStart);
            ExecuteFinalStep();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            zoomStartedSignal.RemoveListener(OnZoomStart);
        }
    }
}
