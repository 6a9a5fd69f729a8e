/*
 * Extension that duplicates a transform's GameObject with Instantiate and returns the copy's
 * transform, or null for null input.
 */
using UnityEngine; 

namespace TabTale {
	public static class TreeOperations {
		public static Transform Clone(this Transform _this, bool keepName = false) {
			if (_this == null) {
				return null;
			}

			GameObject go = GameObject.Instantiate(_this.gameObject);

			// Without this the copy keeps Unity's "(Clone)" suffixed name.
			if (keepName) {
				go.name = _this.name;
			}

			return go.transform;
		}
	}
}
