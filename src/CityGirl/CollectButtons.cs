using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    /// <summary>
    /// The daily gift panel's button rows: collect, collect all, pick more or done, open another (with
    /// its diamond price) and the last done button. DailyGiftView shows one row at a time.
    /// </summary>
    public class CollectButtons : MonoBehaviour
    {
        public Transform CollectButtonTransform;
        public Transform CollectAllButtonTransform;
        public Transform CollectAllDoneButtonTransform;
        public Transform PickMoreOrDoneButtonsTransform;
        public Transform OpenAnotherButtonTransform;
        public Text OpenAnotherValueText;
    }
}
