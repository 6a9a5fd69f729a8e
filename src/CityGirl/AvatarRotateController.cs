using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Marks the avatar rotate control (prefab "Shops/AvatarRotateController"), which also holds
	/// the TouchToRotate that turns the avatar holder, so that one already in the scene is reused.
	/// </summary>
	public class AvatarRotateController : MonoBehaviour
	{
	}
}
