/*
 * Component that shows one view at a time: Awake hides every listed view, and OpenView hides the
 * current view before it shows the new one.
 */
using UnityEngine;

namespace TabTale
{
    public class ViewToggle : MonoBehaviour
    {
        public GameObject[] views;
        protected GameObject _activeView;

        // Use this for initialization
        void Awake()
        {
            for (int i = 0; i < views.Length; i++)
                views[i].SetActive(false);
            _activeView = null;
        }

        /// <summary>
        /// viewIndex must fall within views, or the array access throws.
        /// </summary>
        public void OpenView(int viewIndex)
        {
            OpenView(views[viewIndex]);
        }

        public void OpenView(GameObject view)
        {
            ToggleView(view);
        }

        protected void ToggleView(GameObject screen)
        {
            if (_activeView != null)
                _activeView.SetActive(false);
            _activeView = screen;
            _activeView.SetActive(true);
        }
    }
}
