/*
 * Bundles how an avatar is shown: a parent transform, a pose, an optional pose state and a jump
 * value. Instances are ScriptableObjects built through Create, Set, Default or an implicit
 * conversion from a Transform.
 */
using System;
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl.AvatarSystem
{
	[Serializable]
	public class AvatarShowParameters : ScriptableObject
	{
		public AvatarPose pose = s_defaultPose;
		public string poseState;
		public float jump;
		public Transform parent;
		static AvatarPose s_defaultPose = AvatarPose.MainIdle;

		public float Jump {
			get {
				// A jump of -1 means a random value between 0.1 and 5, drawn anew on each read.
				if (jump == -1) {
					return UnityEngine.Random.Range (0.1f, 5f);
				} else {
					return jump;
				}
			}
		}

		public AvatarShowParameters Set (Transform parent, AvatarPose pose, string poseState, float jump)
		{
			this.parent = parent;
			this.pose = pose;
			this.poseState = poseState;
			this.jump = jump;
			return this;
		}

		public static AvatarShowParameters Create (Transform parent, AvatarPose avatarPose, string poseState, float jump)
		{
			return ScriptableObject.CreateInstance<AvatarShowParameters> ().Set (parent, avatarPose, poseState, jump);
		}

		public static AvatarShowParameters Create (Transform parent)
		{
			return Create (parent, s_defaultPose, null, 0f);
		}

		public static AvatarShowParameters s_default;

		/// <summary>
		/// Returns one shared instance, created lazily with default fields; calling Set on it
		/// changes it for every later user.
		/// </summary>
		public static AvatarShowParameters Default {
			get {
				if (s_default == null) {
					s_default = ScriptableObject.CreateInstance<AvatarShowParameters> ();
				}
				return s_default;
			}
		}

		public static implicit operator AvatarShowParameters (Transform parent)
		{
			var result = ScriptableObject.CreateInstance<AvatarShowParameters> ();
			result.parent = parent;
			return result;
		}
	}
}
