/*
 * Shows a job progress bar with three stars along it and keeps the stars in step with the animated
 * bar's normalized value. The first two stars sit at percentages read from configuration,
 * defaulting to 30 and 45, and the third sits at the bar's end. Show places the stars only after
 * activating the object and firing the show trigger. It then pushes the current fraction so the
 * stars match the bar as soon as it opens.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class JobProgressBarView : ProgressBarView
    {
        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

        public RectTransform starsContainer;
        public System.Collections.Generic.List<ProgressBarStar> stars;

        public HudPropertyView timerPropertyView;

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

            // Configuration holds whole percentages, so dividing by 100f turns 30 into 0.3.
            float star1Threshold = generalParameterConfigModel.GetInt("JobProgressBarFirstStarPercentage", 30) / 100f;
            float star2Threshold = generalParameterConfigModel.GetInt("JobProgressBarSecondStarPercentage", 45) / 100f;

            gameObject.SetActive(true);
            animator.SetTrigger(showTrigger);

            // Width comes from the slider's own rect so the star positions line up with the fill.
            float  width = _animatedBar.slider.GetComponent<RectTransform>().GetWidth();
         
            // The stars list needs at least three entries, or this indexing throws.
            stars[0].SetPosition(star1Threshold, width);
            stars[1].SetPosition(star2Threshold, width);
            stars[2].SetPosition(1f,width);
            // Multiplying by 1f forces float division, so Value 3 with Max 10 gives 0.3. With Max
            // 0, the division yields infinity or NaN.
            HandleOnValueUpdated(Value * 1f / Max);
           
        }

        public void StartHighlightAnimation()
        {
            GetComponent<Animator>().SetTrigger("GlowIn");
        }

        public void EndHighlightAnimation()
        {
            GetComponent<Animator>().SetTrigger("GlowOut");
        }

        public void  ToggleStars(bool toggle)
        {
            starsContainer.gameObject.SetActive(toggle);
        }

        public void ToggleTimer(bool toggle)
        {
            timerPropertyView.gameObject.SetActive(toggle);
        }
    }
}
