/*
 * Logs clicks on a scene-switch button, dispatching an AnalyticsUIData named after the sibling
 * SwitchSceneBtn's target scene.
 */
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
    /// <summary>
    /// Should be attached to BackButton to log event on click
    /// </summary>
    class AnalyticsNavigationBtn : GameView,
        UnityEngine.EventSystems.IPointerClickHandler {
        [Inject]
        public AnalyticsUISignal analyticsUISignal { get; set; }

        SwitchSceneBtn _btn;
        protected override void Awake() {
            base.Awake ();
            _btn = GetComponent<SwitchSceneBtn> ();
        }

        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) {
            // The type string is sent exactly as written here.
            analyticsUISignal.Dispatch (new AnalyticsUIData (_btn.goToScene,"NevigationBtn"));
        }
    }
}
