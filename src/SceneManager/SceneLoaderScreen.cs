/*
 * Each frame it copies the loader's progress into a rounded percentage text and an image fill.
 * Either target may be left unset, and nothing is drawn without a loader.
 */
using System;
using UnityEngine.UI;

namespace TabTale.SceneManager
{
    public class SceneLoaderScreen : UnityEngine.MonoBehaviour
    {
        public SceneLoader loader;
        public Text progressText;
        public Image progressImage;

        private void Update()
        {
            if (loader == null)
                return;

            float progress = loader.Progress;

            if (progressText != null)
            {
                // The value is rounded to a whole percent; for example, progress 0.456 gives 45.6,
                // shown as "46%".
                string text = string.Format(@"{0}%", (int)UnityEngine.Mathf.Round(progress * 100));
                progressText.text = text;
            }

            if(progressImage != null)
            {
                progressImage.fillAmount = progress;
            }
        }
    }
}
