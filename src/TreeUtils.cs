/*
 * Lists a transform tree as an Euler tour, recording a parent again after returning from each
 * child.
 */
using UnityEngine; 
using System.Collections.Generic; 

namespace TabTale {
	public static class TreeUtils {
        static void EulerTour(IList<Transform> path, Transform root) {
			path.Add(root);
			for (int i = 0; i < root.childCount; ++i) {
				EulerTour(path, root.GetChild(i));
				// A node with k children appears k+1 times, so A with children B and C gives A, B,
				// A, C, A.
				path.Add(root);
			}
		}

		public static IList<Transform> GetEulerianPath(Transform root) {
			IList<Transform> result = new List<Transform>();
			EulerTour(result, root);
			return result;
		}
	}
}
