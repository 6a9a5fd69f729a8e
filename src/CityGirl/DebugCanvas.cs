/*
 * Toggles a debug panel. On the first call it loads the panel prefab from Resources, parents it as
 * the first child, and links the button text to it. Later calls forward the toggle to the panel.
 * If the prefab is missing, the call does nothing and the load is retried on the next call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class DebugCanvas : MonoBehaviour
    {
        public Text debugButtonText;

        private DebugPanel _debugPanel = null;

        private void Start()
        {
        }

        public void ToggleDebugPanel()
        {
            if (_debugPanel == null)
            {
                GameObject go = Resources.Load("Debug/DebugPanelInner") as GameObject;
                if (go == null)
                {
                    return;
                }

                GameObject goI = (GameObject) Instantiate(go);
                goI.transform.SetParent(transform, false);
                // As the first sibling, the panel is drawn behind the canvas's other children,
                // such as the toggle button.
                goI.transform.SetSiblingIndex(0);
                _debugPanel = goI.GetComponent<DebugPanel>();

                if (_debugPanel != null)
                {
                    _debugPanel.debugButtonText = debugButtonText;
                }
            }
            else 
            {
                _debugPanel.ToggleDebugPanel();
            }
        }
    }
}
