/*
 * Animates a loading bar's fill. On Start and after each level load it looks for a SceneLoader and
 * tweens toward every progress value the loader reports. With no loader it tweens to a random
 * target between 0.4 and 0.7 over 3.5 seconds. The fill is capped at maxFillValue and only ever
 * moves forward. The last drawn value is kept in a static field so a new instance can start where
 * the previous one stopped.
 */
using System;
using TabTale.SceneManager;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class LoadingSceneProgressView : MonoBehaviour
    {
        public Image animatedBar;
        public float maxFillValue = 1f;
        /// <summary>
        /// Seconds for a full 0 to 1 fill; smaller steps take proportionally less time.
        /// </summary>
        public float totalAnimTime = 0.3f;

        public float startFillValue;
        public float currAnimTime;

        private SceneLoader _sceneLoader;
        /// <summary>
        /// Static, so it is shared by all instances and survives scene changes; UpdateValue writes
        /// it on every tween step.
        /// </summary>
        private static float _lastProgress;

        private void Start()
        {

            UpdateLaodingSource();
        }
        
        void OnLevelWasLoaded(int level)
        {
            UpdateLaodingSource();
        }

        private void UpdateLaodingSource()
        {
            // Once a loader has been found, later calls do nothing, so the progress event is
            // subscribed only once.
            if (_sceneLoader != null)
            {
                return;
            }
            _sceneLoader = FindObjectOfType<SceneLoader>();
            if (_sceneLoader != null)
            {
                _sceneLoader.ProgressUpdateEvent += HandleProgressUpdateEvent;
            }
            else
            {
                var fakeTargetValue = UnityEngine.Random.Range(0.4f, 0.7f);
                SetProgress(fakeTargetValue, 3.5f);
                _lastProgress = 0;
            }
            // The bar starts from the last stored progress, or from 0 on the fake path.
            animatedBar.fillAmount = _lastProgress;
        }

        private void OnDestroy()
        {
            LeanTween.cancel(gameObject);
            if (_sceneLoader != null)
            {
                _sceneLoader.ProgressUpdateEvent -= HandleProgressUpdateEvent;
            }
        }

        void HandleProgressUpdateEvent(float progress)
        {
            SetProgress(progress);
        }

        private void SetProgress(float targetFill, float time = 0f)
        {
            // Targets above maxFillValue are clamped to it.
            targetFill = Mathf.Min(targetFill, maxFillValue);
            float currentFill = animatedBar.fillAmount; 
            // Equal or lower targets are ignored, so the bar never moves backward.
            if (currentFill >= targetFill)
            {
                return;
            }
            if (time > 0f)
            {
                currAnimTime = time;
            }
            else
            {
                // Duration scales with distance; for example, moving from 0.2 to 0.7 with
                // totalAnimTime 0.3 takes 0.5 × 0.3 = 0.15 seconds.
                float diff = targetFill - currentFill;
                currAnimTime = diff * totalAnimTime;
            }
            // The tween is bound to gameObject so that OnDestroy's LeanTween.cancel stops it.
            LeanTween.value(gameObject, UpdateValue, currentFill, targetFill, currAnimTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnAnimComplete);
        }

        private void UpdateValue(float value)
        {
            animatedBar.fillAmount = value;
            _lastProgress = value;
        }
        private void OnAnimComplete()
        {
        }
    }
}
