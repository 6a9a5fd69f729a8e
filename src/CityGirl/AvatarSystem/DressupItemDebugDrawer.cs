/*
 * MonoBehaviour debug helper that RequireComponent binds to a DressupItem on the same GameObject.
 */
using UnityEngine;

using UnityEngine.UI;

namespace TabTale.CityGirl.AvatarSystem
{
	[RequireComponent(typeof(DressupItem))]
	public class DressupItemDebugDrawer : MonoBehaviour {
		
		void Start() 
		{

		}

		void LateUpdate()
		{

		}

		private void DrawSkinning(SkinnedMeshRenderer renderer)
		{
		}
	}
}
