using UnityEngine.EventSystems;

namespace TabTale.CityGirl
{
    /// <summary>
    /// Should be added to GameObject to log event when GameObject has clicked
    /// For UIElement, the GameObject should have Image or RawImage component
    /// Can also be added to progects objects like buildings
    /// </summary>
    public class AnalyticsUIClick : GameView, IPointerClickHandler
    {

        [Inject]
        public AnalyticsUISignal analyticsUISignal { get; set; }

        public string UIName;
        public string UIType;

        /// <summary>
        /// Handles clicks on scene objects with colliders. It is skipped when the touch is over
        /// uGUI, so the UI click is not also counted as a world click.
        /// </summary>
        public void OnMouseUpAsButton()
        {
            if (TouchUtils.IsTouchingUGUI())
                return;

            OnClick();
        }

        private void OnClick()
        {
            analyticsUISignal.Dispatch(new AnalyticsUIData(UIName, UIType));
        }

        /// <summary>
        /// Handles clicks that come through the EventSystem on UI elements.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick();
        }
    }
}
