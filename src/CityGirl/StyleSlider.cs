/*
 * Animated style meter slider. SetSliderAnimation plays the fill sound, tweens the slider from 0
 * to the final score, and triggers the handle lock-in after a separate delay. When the tween ends,
 * it plays either the flame effect or the stop sound and raises sliderAnimationCompleteEvent;
 * disabling the object cancels its tweens.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class StyleSlider : GameView
	{
		/// <summary>
		/// Starts with an empty delegate, so it can be raised without a null check.
		/// </summary>
		public event System.Action sliderAnimationCompleteEvent = delegate {};
        [Inject] public SfxChannel sfxChannel{ get; set; }

		public AnimationCurve styleMeterCurve;
		public Slider slider;
		public Animator hotAnimator;
		public Animator handleAnimator;
		public AudioClip fillAnimSnd;
		public AudioClip fullSnd;
		public AudioClip stopSnd;

		public float sliderAnimationDuration = 1.0f;
		public float handleAnimationDelay = 1.4f;
		public float delayBeforeRewards = 1.0f;
		public int animRepeatCount = 1;

		private bool _isHot;

		public void Reset()
		{
			slider.value = 0;
		}

		public void SetSliderAnimation(float finalScore, bool isHot)
		{
			_isHot = isHot;
			sfxChannel.Play (fillAnimSnd);
			// Ping-pongs with setRepeat(animRepeatCount) and does not complete on each repeat, so
			// OnSliderAnimationComplete runs once, after the last repeat. The fill sound plays at
			// once, not after delayBeforeRewards.
			LeanTween.value(this.gameObject, UpdateSliderValue, 0.0f, finalScore, sliderAnimationDuration)
				.setDelay(delayBeforeRewards)
				.setLoopPingPong()
				.setRepeat(animRepeatCount)
				.setEase(LeanTweenType.easeInOutSine)
				.setOnCompleteOnRepeat(false)
				.setOnComplete(OnSliderAnimationComplete);
			// Timed from this call rather than from the tween, so it does not depend on the
			// slider's delay or duration.
			LeanTween.delayedCall(handleAnimationDelay, ShowHandleLockInAnimation);
		}

		void UpdateSliderValue(float value)
		{
			slider.value = value;
		}

		void ShowHandleLockInAnimation()
		{
			handleAnimator.SetTrigger("lock_in");
		}

		void OnSliderAnimationComplete()
		{
			if (_isHot) {
				hotAnimator.SetTrigger("flame_on");
				sfxChannel.Play (fullSnd);
			} else {
				sfxChannel.Play (stopSnd);
			}
			
			sliderAnimationCompleteEvent();
		}

		void OnDisable()
		{
			LeanTween.cancel(this.gameObject);
		}
	}
}
