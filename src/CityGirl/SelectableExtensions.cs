using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public static class SelectableExtensions
    {
        /// <summary>
        /// Acts as a tap on the control (an input field takes the focus and brings up the keyboard):
        /// the pointer click handler on its object runs.
        /// </summary>
        public static void Click(this Selectable selectable)
        {
            var handler = selectable.GetComponent<IPointerClickHandler>();
            if (handler != null)
            {
                handler.OnPointerClick(new PointerEventData(null));
            }
        }
    }
}
