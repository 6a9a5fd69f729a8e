/*
 * Blinks a map hint arrow by toggling its image 20 times at half-second steps, then hides it. Hide
 * always stores a PlayerPrefs flag. With showOnce set, Show returns early once that flag is true,
 * so the hint appears only until it has been hidden once.
 */
namespace TabTale.CityGirl 
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using PlayerPrefs = TabTale.PlayerPrefs;
    
    public class MapArrowHintView : MonoBehaviour 
    {    
        public Image img;
        public bool showOnce = true;
        
        private const int totalBlinks = 20;
        private const string prefKey = "Map_DidShowHintAnimation";

        private int blinkCount = 0;
        
        public void Show()
        {
            // The stored value becomes true after any Hide call.
            bool showHint = PlayerPrefs.GetValue(prefKey, false);            
            if (showOnce)
            {
                if (showHint)
                {
                    return;
                }                
            }
                    
            gameObject.SetActive(true);
            StartCoroutine(BlinkAnimationCoro());
        }
        
        private IEnumerator BlinkAnimationCoro()
        {
            blinkCount = 0;
            // 20 toggles × 0.5 s ≈ 10 seconds. An even number of toggles leaves img.enabled as it
            // was before the first toggle.
            while (blinkCount < totalBlinks)
            {
                img.enabled = !img.enabled;                
                yield return new WaitForSeconds(0.5f);
                blinkCount++;
            }
            Hide();
        }
        
        public void Hide()
        {
            // Any Hide marks the hint as shown, including the early hide that MapView triggers
            // when a drag starts.
            PlayerPrefs.SetValue(prefKey, true);
            StopAllCoroutines();
            gameObject.SetActive(false);
        }
        
        private void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
