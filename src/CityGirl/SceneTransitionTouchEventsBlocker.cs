/*
 * Shows a UI mask object while a scene transition runs and hides it when the transition ends. In
 * Start it subscribes to the four transition events of the SceneManager on the same GameObject,
 * and it unsubscribes in OnDestroy.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class SceneTransitionTouchEventsBlocker : MonoBehaviour
    {
        public GameObject uiEventBlockerMask;

        private TabTale.SceneManager.SceneManager _sceneManager;

        private void Start()
        {
            // Expects a SceneManager component on this same GameObject; if there is none,
            // AddListeners fails on the null reference.
            _sceneManager = GetComponent<TabTale.SceneManager.SceneManager>();
            AddListeners();
        }

        private void AddListeners()
        {
            _sceneManager.TransitionInStarted += ShowMask;
            _sceneManager.TransitionInEnded += HideMask;
            _sceneManager.TransitionOutStarted += ShowMask;
            _sceneManager.TransitionOutEnded += HideMask;
        }

        private void RemoveListeners()
        {
            _sceneManager.TransitionInStarted -= ShowMask;
            _sceneManager.TransitionInEnded -= HideMask;
            _sceneManager.TransitionOutStarted -= ShowMask;
            _sceneManager.TransitionOutEnded -= HideMask;
        }

        /// <summary>
        /// The scene name argument is unused. If no mask is assigned, both handlers do nothing.
        /// </summary>
        private void ShowMask(string obj)
        {
            if (uiEventBlockerMask != null)
            {
                uiEventBlockerMask.SetActive(true);
            }
        }

        private void HideMask(string obj)
        {
            if (uiEventBlockerMask != null)
            {
                uiEventBlockerMask.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            RemoveListeners();
        }
    }
}
