/*
 * Tutorial step that shows a scroll-left hand and waits for the player to finish a drag. Drag
 * updates with didFinish false are ignored. The first finished drag removes the listener, hides
 * the element registered as "ScrollArrow" and finishes the step.
 */
namespace TabTale.CityGirl
{
    public class TutorialMapScrollCommand : TutorialStepCommand
    {
        [Inject]
        public DragChangedSignal dragChangedSignal { get; set; }

        [Inject]
        public SceneLoadedSignal sceneLoadedSignal { get; set; }

        public TutorialMapScrollCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();

            dragChangedSignal.AddListener(OnDragChanged);
            ShowHand(TutorialHand.Location.ScrollLeft);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            dragChangedSignal.RemoveListener(OnDragChanged);
        }

        private void OnDragChanged(bool didFinish)
        {
            if (didFinish)
            {
                dragChangedSignal.RemoveListener(OnDragChanged);
                HideScrollArrow();
                ExecuteFinalStep();
            }
        }

        private void HideScrollArrow()
        {
            // The element is looked up by the exact name "ScrollArrow" in the tutorial elements
            // manager.
            _elementsManager.GetElement("ScrollArrow").SetActive(false);
        }
    }
}
