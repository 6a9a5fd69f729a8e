using UnityEngine;

namespace TabTale.CityGirl
{
    public class PartyProgressBarView : ProgressBarView
    {
        [Inject]
        public PartyService partyService { get; set; }
        public RectTransform starsContainer;
        public System.Collections.Generic.List<ProgressBarStar> stars;

        protected override void AddListeners()
        {
            base.AddListeners();

            _animatedBar.OnNormalizedValueUpdated += HandleOnValueUpdated;
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            _animatedBar.OnNormalizedValueUpdated -= HandleOnValueUpdated;
        }

        private void HandleOnValueUpdated(float value)
        {
            stars.ForEach(star => star.OnProgressBarValueUpdated(value));
        }

        public override void Show()
        {
            _isOpen = true;

            // Thresholds are whole percentages, so 60 becomes 0.6 before positioning.
            float star1Threshold = partyService.PartyScore.star1Threshold / 100f;
            float star2Threshold = partyService.PartyScore.star2Threshold / 100f;
            float star3Threshold = partyService.PartyScore.star3Threshold / 100f;

            gameObject.SetActive(true);
            animator.SetTrigger(showTrigger);

            float width = starsContainer.GetWidth();

            stars[0].SetPosition(star1Threshold, width);
            stars[1].SetPosition(star2Threshold, width);
            stars[2].SetPosition(star3Threshold, width);

            // This pushes the current fill fraction so the stars reflect the score already reached
            // when the bar opens.
            HandleOnValueUpdated(Value * 1f / Max);
        }

        protected override bool ShouldShowOnCollect()
        {
            return false;
        }
    }
}
