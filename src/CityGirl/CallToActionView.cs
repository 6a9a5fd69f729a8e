/*
 * Toggles a call-to-action icon on a map structure. The show signal carries a structure id, and
 * only a view whose parent MapStructureView has that id shows its icon. The hide signal hides the
 * icon on every listening view.
 */
using UnityEngine;
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
    public class CallToActionView : GameView
    {
        public GameObject icon;

        [Inject]
        public ShowCallToActionSignal showCallToActionSignal { get; set; }

        [Inject]
        public HideCallToActionSignal hideCallToActionSignal { get; set; }


        private MapStructureView _msv;

        protected override void OnRegister()
        {
            base.OnRegister();
            // Looked up among the parents at registration; if none exists, this view ignores show
            // signals.
            _msv = GetComponentInParent<MapStructureView>();
        }

        protected override void AddListeners() {
            base.AddListeners();
            showCallToActionSignal.AddListener(HandleShowSignal);
            hideCallToActionSignal.AddListener(HandleHideSignal);
        }

        protected override void RemoveListeners() {
            base.RemoveListeners();

            showCallToActionSignal.RemoveListener(HandleShowSignal);
            hideCallToActionSignal.RemoveListener(HandleHideSignal);
        }

        void HandleShowSignal(string id)
        {
            if (_msv != null && _msv.id == id)
            {
                icon.SetActive(true);
            }
        }

        private void HandleHideSignal()
        {
            icon.SetActive(false);
        }
    }
}
