/*
 * Shows a countdown by writing each string passed to UpdateText into a single UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl {
    /// <summary>
    /// Job count down.
    /// </summary>
    public class JobCountDownView : FormattedCountDownView {
        #region Unity refs
        public Text countDownText;
        #endregion

        #region Instance methods
        protected override void UpdateText(string text) {
            countDownText.text = text;
        }
        #endregion
    }
}
