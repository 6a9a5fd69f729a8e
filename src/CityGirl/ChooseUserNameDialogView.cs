/*
 * Modal dialog that asks the player for a user name. Once the modal finishes opening, it keeps the
 * mobile text box visible, focuses the input field, fills both the field and its placeholder with
 * a configured default name, and moves the caret. Confirming a non-empty name dispatches
 * ChooseUserNameCompleteSignal with that text and closes the modal. An empty name shows a notice
 * dialog instead and leaves this dialog open.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class ChooseUserNameDialogView : BaseModalView
    {
        [Inject] public ChooseUserNameCompleteSignal chooseUserNameCompleteSignal { get; set; }
        [Inject] public IGeneralDialogService generalDialog { get; set; }
        [Inject] public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

        public InputField inputField;
        public Text placeHolder;
        public Text caretText;
        
        #region GameView lifecycle

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Setup waits for the open-complete event, so it runs only after the open animation;
        /// RemoveListeners removes the same handler.
        /// </summary>
        protected override void AddListeners ()
        {
            base.AddListeners ();
            _appModalView.OpenCompleteEvent += OnModalOpenComplete;
        }

        protected override void RemoveListeners ()
        {
            base.RemoveListeners ();
            _appModalView.OpenCompleteEvent -= OnModalOpenComplete;
        }

        #endregion
        
        /// <summary>
        /// Only ever turns hiding off, so the mobile input box stays visible while typing.
        /// </summary>
        private void HideOrShowKeyboardTextbox()
        {
            inputField.shouldHideMobileInput = false;
        }

        /// <summary>
        /// Raises the caret text's pivot to 0.7 of its height; OnTextUpdated reapplies it on each
        /// text change.
        /// </summary>
        void SetCaretPosition()
        {
            Vector2 updatedPivot = caretText.rectTransform.pivot;
            updatedPivot.y = 0.7f;
            caretText.rectTransform.pivot = updatedPivot;
        }

        private void OnModalOpenComplete()
        {
            HideOrShowKeyboardTextbox();
            inputField.Click();
            // Reads config key DefaultName and falls back to "Girl" when the config gives no
            // value.
            var defaultName = generalParameterConfigModel.GetString("DefaultName", "Girl");
            placeHolder.text = defaultName;
            inputField.text = defaultName;
            SetCaretPosition();
        }

        protected void ShowDialog (string title, string message, string imgPrefabPath = null)
        {
            GeneralDialogData data = new GeneralDialogData ();
            data.title = title;
            data.message = message;
            data.imagePrefabPath = imgPrefabPath;
            generalDialog.Show (data, true);
        }

        #region View events

        public void OnDoneButtonClicked ()
        {
            OnChooseUserNameComplete(inputField.text);
        }

        public void OnChooseUserNameComplete (string text)
        {
            // Null or empty input only shows a notice and keeps the dialog open, so an empty name
            // is never dispatched.
            if (text.IsNullOrEmpty ()) {
                OnEmptyUserNameSelected();
                return;
            }
            // Listeners receive the name before the modal closes.
            chooseUserNameCompleteSignal.Dispatch (text);
            GetComponent<AppModalView> ().Close ();
        }

        public void OnTextUpdated()
        {
            SetCaretPosition();
        }
        
        #endregion

        private void OnEmptyUserNameSelected()
        {
            ShowDialog("Notice", "You must choose a user name");
          
        }

        /// <summary>
        /// There is no close button, so a valid name is the only way out of the dialog.
        /// </summary>
        protected override bool HasCloseButton()
        {
            return false;
        }
    }
}
