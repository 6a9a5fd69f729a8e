/*
 * Shows a localized answer label: on registration it looks up textKey in the injected text model
 * and writes the result into uiText.
 */
namespace TabTale.CityGirl {
    using UnityEngine;
    using UnityEngine.UI;

    public class ConversationAnswerView : GameView {
        public Text uiText;
        public string textKey;

        #region DI

        [Inject]
        public TextConfigModel textsModel { get; set; }
        #endregion DI

        protected override void OnRegister() {
            base.OnRegister();
            string text = textsModel.GetText(textKey, string.Empty);
            uiText.text = text;
        }
    }
}
