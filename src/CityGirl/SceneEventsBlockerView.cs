/*
 * Shows or hides a mask object; the static ToggleBlock acts on the first instance found in the
 * scene and does nothing if there is none.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class SceneEventsBlockerView : MonoBehaviour
    {
        public GameObject mask;
        
        private void _ToggleBlock(bool block)
        {
            mask.SetActiveSafe(block);
        }

        public static void ToggleBlock(bool block)
        {
            var blocker = FindObjectOfType<SceneEventsBlockerView>();
            if (blocker != null)
            {
                blocker._ToggleBlock(block);
            }
        }
    }
}
