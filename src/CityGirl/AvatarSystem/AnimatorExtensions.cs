using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	public static class AnimatorExtensions
	{
		/// <summary>
		/// A one-line description of the override controller, for logs.
		/// </summary>
		public static string GetDump(this AnimatorOverrideController controller)
		{
			var source = controller.runtimeAnimatorController;
			return string.Format("override of {0}", source == null ? "nothing" : source.name);
		}
	}
}
