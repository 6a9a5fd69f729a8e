/*
 * A component that only exposes a text field for conversation content.
 */
using UnityEngine.UI;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class PhoneCallConversation: MonoBehaviour
    {
        public Text contentTxt;
    }
}
