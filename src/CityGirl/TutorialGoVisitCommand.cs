/*
 * Tutorial step that leads the player from the visit log button into a visit scene. It shows a
 * hand on that button and waits for the phone to open. It then hides the phone's close and back
 * buttons, points a hand at the first entry of the girls list and waits for that entry's visit
 * event. That handler listens for scene loads, switches to the "Visit" scene, and the step
 * finishes on the next scene-loaded signal.
 */
namespace TabTale.CityGirl
{
    public class TutorialGoVisitCommand : TutorialStepCommand
    {
        [Inject]
        public PhoneOpenCompleteSignal phoneOpenCompleteSignal { get; set; }

        [Inject]
        public SceneLoadedSignal sceneLoadedSignal { get; set; }

        [Inject]
        public TabTale.SceneManager.ISceneManager sceneManager { get; set; }

        public TutorialGoVisitCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();

            ShowHand(TutorialHand.Location.VisitLogButton);

            phoneOpenCompleteSignal.AddListener(OnPhoneOpen);
        }

        private void OnPhoneOpen()
        {
            var list = UnityEngine.Object.FindObjectOfType<PhoneMyGirlsListView>();
            UnityEngine.Object.FindObjectOfType<PhoneModalView>().HideCloseButton();
            UnityEngine.Object.FindObjectOfType<PhonePanelView>().HideBackButton();

            // Only the first list item is targeted and subscribed, so the list must hold at least
            // one item when the phone opens.
            jadeItemView = list.ItemList[0];
            jadeItemView.ToggleTutorialHand(0.5f);

            jadeItemView.VisitEvent += HandleVisitEvent;
        }

        PhoneMyGirlsItemView jadeItemView;
        private void HandleVisitEvent(string id)
        {
            jadeItemView.VisitEvent -= HandleVisitEvent;
            sceneLoadedSignal.AddListener(OnSceneLoaded);
            jadeItemView.ToggleTutorialHand(0);
            sceneManager.SwitchScene("Visit");
        }

        private void OnSceneLoaded(string id)
        {
            ExecuteFinalStep();
        }

        protected override void RemoveListeners()
        {
            phoneOpenCompleteSignal.RemoveListener(OnPhoneOpen);
            sceneLoadedSignal.RemoveListener(OnSceneLoaded);
            base.RemoveListeners();
        }
    }
}
