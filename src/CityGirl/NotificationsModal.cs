/*
 * A modal without a close button that asks about notifications; OK enables the game's notification
 * service, registers it and closes the modal.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class NotificationsModal : BaseModalView
    {
        [Inject] public TextConfigModel textConfigModel { get; set; }

        public Text bodyTxt;

        protected override void Start()
        {
            base.Start();

            // The body is looked up under the modal's key in the text config, with the sentence
            // given as the second argument.
            bodyTxt.text = textConfigModel.GetText("NotificationsModal", "Do you want to know when Jade is at the studio? (Get notified when cool things happen in the game).");
        }

        public void OnOkClick()
        {
            CityGirlNotificationService.IsEnabled = true;
            CityGirlNotificationService.Register();
            _appModalView.Close();
        }

        protected override bool HasCloseButton()
        {
            return false;
        }
    }
}
