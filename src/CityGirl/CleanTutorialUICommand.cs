/*
 * Base command that clears tutorial UI. Execute finds the hand, conversation, tooltip, UI-element
 * and gesture objects in the loaded scene, blanks the StepText label and hides the active hand.
 * Subclasses call the protected helpers afterwards, and those helpers use the references Execute
 * stored, so Execute must run first.
 */
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl {
    // =======================================================================
    public class CleanTutorialUICommand : Command {
        protected TutorialHandManager _handManager;
        protected UiElementsManager _elementsManager;
        protected ConversationController _conversationController;
        protected TutorialTooltipView _tooltipView;
        protected GestureController _gestureController;

        private string _debugStepName;

        public void DebugHideStepName() {
            var stepTextView = GameObject.Find("StepText");
            if ( stepTextView != null ) {
                stepTextView.GetComponent<Text>().text = string.Empty;
            }
        }

        public override void Execute() {
            // Each lookup gives null when no active object of that type exists in the scene.
            _handManager = Object.FindObjectOfType<TutorialHandManager>();
            _conversationController = Object.FindObjectOfType<ConversationController>();
            _tooltipView = Object.FindObjectOfType<TutorialTooltipView>();
            _elementsManager = Object.FindObjectOfType<UiElementsManager>();
            _gestureController = Object.FindObjectOfType<GestureController>();

            DebugHideStepName();

            // This null check lets the command run in scenes that have no hand manager.
            if (_handManager != null) {
                _handManager.HideActiveHand();
            }
        }

        /// <summary>
        /// If Execute found no gesture controller, this does nothing.
        /// </summary>
        protected void EnableScrolling() {
            if (_gestureController != null) {
                _gestureController.enabled = true;
            }
        }

        /// <summary>
        /// These helpers have no null checks, so the matching object must have been found in
        /// Execute.
        /// </summary>
        protected void ShowAllUIElements() {
            _elementsManager.ShowAll();
        }

        protected void ShowUIElement(string id) {
            _elementsManager.ShowElement(id, true);
        }

        protected void HideTooltip() {
            _tooltipView.Hide();
        }

        protected void HideActiveHand() {
            _handManager.HideActiveHand();
        }
    }
}
