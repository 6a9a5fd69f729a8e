/*
 * Holds colors and toggles for debugging an AvatarDoll's skeleton on top of SkeletonDrawer;
 * RequireComponent makes Unity add an AvatarDoll to the same object.
 */
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	[RequireComponent(typeof(AvatarDoll))]
	public class AvatarDollDebugDrawer : SkeletonDrawer {

		public Color attachedJointSphereColor = Color.blue;
		public Color attachedBoneColor = Color.green;
	
		public bool drawJoints = true;
		public bool drawMarkers;
	}
}
