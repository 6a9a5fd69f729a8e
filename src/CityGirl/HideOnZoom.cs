/*
 * Fades out its CanvasGroup and blocks interaction once a zoom starts. Nothing here restores it.
 */
using UnityEngine;


namespace TabTale.CityGirl
{
    public class HideOnZoom : GameView
    {
        [Inject]
        public ZoomStartedSignal zoomStartedSignal { get; set; }

        private CanvasGroup _canvasGroup;

        protected override void Awake()
        {
            // Fetched before base.Awake, where registration attaches the zoom listener.
            _canvasGroup = GetComponent<CanvasGroup>();
            base.Awake();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            zoomStartedSignal.AddListener(OnZoomStarted);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            zoomStartedSignal.RemoveListener(OnZoomStarted);

            // Cancels a running fade so ChangeAlpha doesn't run on a torn-down view.
            LeanTween.cancel(gameObject);
        }

        private void OnZoomStarted()
        {
            if (_canvasGroup != null)
            {
                _canvasGroup.interactable = false;
            }
            // Always fades from 1 to 0 over 0.2 s, whatever the current alpha.
            LeanTween.value(this.gameObject, ChangeAlpha, 1f, 0f, 0.2f);

        }

        /// <summary>
        /// A missing CanvasGroup makes the tween a no-op.
        /// </summary>
        private void ChangeAlpha(float value)
        {
            if (_canvasGroup != null)
            {
                _canvasGroup.alpha = value;
            }
        }
    }
}
