/*
 * Shows, hides and looks up UI objects by string id. Awake copies the inspector list into a
 * dictionary, and ids missing from it fall back to a scene search by tag. ShowElement also sets a
 * found Button's interactable state and PointerClickSound's enabled state from its enable flag.
 * HideAll and ShowAll act only on the inspector list.
 */
namespace TabTale.CityGirl {
    using UnityEngine;
    using System.Linq;
    using System;
    using System.Collections.Generic;

    public class UiElementsManager : GameView {
        [Serializable]
        public struct ElementById {
            public GameObject element;
            public string id;
        }

        public List<ElementById> listOfUiElements;
        /// <summary>
        /// Filled in Awake and extended by HideElement's tag lookups; constructed with a null
        /// default.
        /// </summary>
        DefaultingDictionary<string, GameObject> _uiElementsDict = new DefaultingDictionary<string, GameObject>(null);

        #region DI

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }
        #endregion DI
        #region Unity_Functions
        protected override void Awake() {
            base.Awake();
            System.Action<ElementById> a =
			delegate(ElementById viewById) {
                _uiElementsDict[viewById.id] = viewById.element;
            };
			listOfUiElements.ForEach(a);
        }
        #endregion Unity_Functions
        /// <summary>
        /// Includes tag lookups cached by HideElement as well as the inspector ids.
        /// </summary>
        public List<string> GetAllIds() {
            return _uiElementsDict.Keys.ToList();
        }
        public void HideAll() {
            System.Action<ElementById> a =
			delegate(ElementById item) {
                item.element.SetActive(false);
            };
			listOfUiElements.ForEach(a);
        }
        public void ShowAll() {
            System.Action<ElementById> a =
			delegate(ElementById item) {
                item.element.SetActive(true);
            };
			listOfUiElements.ForEach(a);
        }
        public void ShowElement(string id, bool enable) {
            GameObject elementGo = null;
            // Unlike HideElement, a tag lookup here is not stored in the dictionary, so each call
            // with such an id searches the scene again.
            if (_uiElementsDict.ContainsKey(id)) {
                elementGo = _uiElementsDict[id];
            } else {
                try {
                    elementGo = GameObject.FindGameObjectWithTag(id);
                } catch (Exception) {
                    Debug.LogWarning("No Tag Defined for: " + id);
                }
            }
            // The object is activated whatever enable is; enable only governs clicking through the
            // button and click sound below.
            bool success = elementGo.SetActiveSafe(true);
            if (!success) {
                Logger.LogWarning("ShowElement", "cant show object with id: " + id + ", not found in scene");
            } else {
                var button = elementGo.GetComponent<UnityEngine.UI.Button>();
                if (button != null) {
                    button.interactable = enable;
                }
                var clickSound = elementGo.GetComponent<PointerClickSound>();
                if (clickSound != null) {
                    clickSound.enabled = enable;
                }
            }
        }
        public void HideElement(string id) {
            GameObject elementGo = null;
            if (_uiElementsDict.ContainsKey(id)) {
                elementGo = _uiElementsDict[id];
            } else {
                try {
                    elementGo = GameObject.FindGameObjectWithTag(id);
                } catch (Exception) {
                    Debug.LogWarning("No Tag Defined for: " + id);
                }
                // Only a found object is cached, so a missing tag is searched for again on the
                // next call.
                if (elementGo != null) {
                    _uiElementsDict.Add(id, elementGo);
                }
            }
            bool success = elementGo.SetActiveSafe(false);
            if (!success) {
                Logger.LogWarning("HideElement", "cant hide object, object with id: " + id + " not found in scene");
            }
        }

        public GameObject GetElement(string id) {
            return _uiElementsDict[id];
        }
    }
}
