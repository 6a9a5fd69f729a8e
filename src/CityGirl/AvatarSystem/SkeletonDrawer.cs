using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	/// <summary>
	/// Base of the editor-only debug components that draw an avatar skeleton; it draws nothing
	/// outside the editor.
	/// </summary>
	public class SkeletonDrawer : MonoBehaviour
	{
	}
}
