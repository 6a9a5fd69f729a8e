/*
 * Library of AnimationClip resources that uses the ResourceLibrary behaviour without additions.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using TabTale;
using TabTale.AssetManagement;

namespace TabTale.CityGirl.AvatarSystem
{
	public class MotionLibrary : ResourceLibrary<AnimationClip>
	{		
		public MotionLibrary()
		{
		}
	}
}
