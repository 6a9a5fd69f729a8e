/*
 * Builds a text outline of a transform hierarchy, one line per GameObject name, each child
 * indented one tab deeper than its parent.
 */
using UnityEngine; 

namespace TabTale {
	public static class SkeletonUtils {
		public static string PrintSkeleton(Transform root) {
			return PrintSkeleton(string.Empty, root);
		}

        static string PrintSkeleton(string tab, Transform root) {
			// Every line is the prefix, a space, then the name, so root A with child B gives "
			// A\n\t B\n".
			string skeleton = string.Format("{0} {1}\n", tab, root.gameObject.name);

			string subTab = tab + "\t";

			foreach (Transform child in root.GetChildren()) {
				skeleton += PrintSkeleton(subTab, child);
			}

			return skeleton;
		}
	}
}
