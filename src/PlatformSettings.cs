using UnityEngine;

namespace TabTale
{
	/// <summary>
	/// Per-platform store settings, kept as the "PlatformSettings" resource; an empty set when the
	/// resource is missing.
	/// </summary>
	public class PlatformSettings : ScriptableObject
	{
		private const string ResourcePath = "PlatformSettings";

		private static PlatformSettings s_instance;

		/// <summary>
		/// The app's Google Play licensing key, which Google Play billing checks purchases with.
		/// </summary>
		public string googlePlayPublicKey = string.Empty;

		public static PlatformSettings Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = Resources.Load<PlatformSettings>(ResourcePath);
					if (s_instance == null)
						s_instance = CreateInstance<PlatformSettings>();
				}
				return s_instance;
			}
		}
	}
}
