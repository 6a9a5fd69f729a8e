using UnityEngine.UI;
using BlackBelt.MVCS.Managers;
using UnityEngine;

namespace TabTale.CityGirl
{
    /// <summary>
    /// Only exposes the text element that shows conversation content.
    /// </summary>
    public class PhoneCallConversation: MonoBehaviour
    {
        public Text contentTxt;
    }
}
