using UnityEngine;

namespace TabTale.CityGirl
{
    /// <summary>
    /// Deactivates its own GameObject when a drag reports it finished; nothing here turns it back
    /// on.
    /// </summary>
    public class HideOnScroll : GameView
    {
        [Inject]
        public DragChangedSignal dragChangedSignal { get; set; }

        protected override void AddListeners()
        {
            base.AddListeners();
            dragChangedSignal.AddListener(OnDragChanged);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            // Base first, then this signal, the same order as AddListeners.
            dragChangedSignal.RemoveListener(OnDragChanged);
        }

        private void OnDragChanged(bool didFinish)
        {
            if (didFinish)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
