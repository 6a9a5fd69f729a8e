using UnityEngine;

namespace TabTale.CityGirl
{
    /// <summary>
    /// The scene's touch gesture handler; tutorial steps switch it off (enabled = false) while a step
    /// waits on one button, and the tutorial clean-up switches it back on.
    /// </summary>
    public class GestureController : MonoBehaviour
    {
    }
}
