using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale
{
    /// <summary>
    /// The general dialog (GeneralDialogService's prefab): a title, a message, one button per
    /// button data, made from buttonTemplate and captioned, and a close button when the data has
    /// one. A button press closes the dialog and dispatches the button's data; back presses the
    /// data's back button, or without buttons closes a dialog that has a close button.
    /// </summary>
    public class GeneralDialogView : BaseModalView, IGeneralDialog
    {
        public Text title;
        public Text message;
        public Button closeButton;
        public Button buttonTemplate;

        private GeneralDialogData _data;

        public void SetData(GeneralDialogData data)
        {
            _data = data;
            title.text = data.title;
            message.text = data.message;
            closeButton.gameObject.SetActive(data.hasCloseButton);
            closeButton.onClick.AddListener(CloseModalView);
            buttonTemplate.gameObject.SetActive(false);
            foreach (var buttonData in data.buttons)
            {
                var button = Instantiate(buttonTemplate);
                button.transform.SetParent(buttonTemplate.transform.parent, false);
                button.gameObject.SetActive(true);
                button.GetComponentInChildren<Text>().text = buttonData.caption;
                var pressed = buttonData;
                button.onClick.AddListener(() => OnButtonClick(pressed));
            }
        }

        private void OnButtonClick(BasicDialogButtonData buttonData)
        {
            CloseModalView();
            buttonData.Dispatch();
        }

        protected override bool HasCloseButton()
        {
            return _data == null || _data.hasCloseButton;
        }

        public override bool HandleBackButtonPress()
        {
            var back = _data != null ? _data.BackButtonHandlerData : null;
            if (back == null)
            {
                return base.HandleBackButtonPress();
            }
            OnButtonClick(back);
            return true;
        }
    }
}
