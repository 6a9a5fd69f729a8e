using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	/// <summary>
	/// Marks an item prefab (outfit, underwear, hair) that can be put on an avatar doll. Below
	/// Root the item repeats the bone names of the avatar skeleton; every subtree that has no
	/// matching bone is a part that is hung on the deepest matching bone.
	/// </summary>
	public class DressupItem : MonoBehaviour
	{
		/// <summary>
		/// The transform that stands for the skeleton's root bone; the item's own transform when
		/// not set.
		/// </summary>
		public Transform root;

		public Transform Root
		{
			get { return root != null ? root : transform; }
		}
	}
}
