/*
 * Shows a title over a HUD property each time that property finishes collecting a reward. The
 * title fades through the text's CanvasGroup and hides three seconds after the latest title.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class HudPropertyTitleView : MonoBehaviour
    {
        public Text titleTxt;
        private CanvasGroup _canvasGroup;
        private HudPropertyView _prop;

        void Awake()
        {
        }

        void Start()
        {
            // Needs a HudPropertyView on the same object. If the text has no CanvasGroup, titles
            // still change but are not faded.
            _prop = this.GetComponent<HudPropertyView>();
            _canvasGroup = this.titleTxt.GetComponent<CanvasGroup>();

            this._prop.OnCollectCompleteEvent += OnCollectComplete;
            if (_canvasGroup != null)
            {
                _canvasGroup.alpha = 0;
            }
        }

        private void OnCollectComplete(RewardItemView reward)
        {
            var textReward = reward as RewardWithTitleView;
            this.ShowTitle(textReward.Title);
        }

        public void ShowTitle(string title)
        {
            titleTxt.gameObject.SetActive(true);
            titleTxt.text = title;
            if (_canvasGroup != null)
            {
                LeanTween.value(titleTxt.gameObject, this.UpadteAlpha, 0, 1, 0.1f);
            }
            // Cancelling first restarts the timer, so titles shown in quick succession stay up
            // until 3 seconds after the last one.
            this.CancelInvoke("HideTitle");
            Invoke("HideTitle", 3.0f);
        }

        private void HideTitle()
        {
            if (_canvasGroup != null)
            {
                // Only the alpha fades to 0; the text object stays active.
                LeanTween.value(titleTxt.gameObject, this.UpadteAlpha, 1, 0, 0.1f);
            }
        }

        private void UpadteAlpha(float val)
        {
            if (_canvasGroup != null)
            {
                _canvasGroup.alpha = val;
            }
        }

        void OnDestroy()
        {
            this.CancelInvoke("HideTitle");
            // _prop is set only in Start, so it is null if the object is destroyed before Start
            // ran.
            if (_prop != null)
            {
                this._prop.OnCollectCompleteEvent -= OnCollectComplete;
            }
        }
    }
}
