/*
 * Visits every transform depth-first in pre-order; the visitor's bool result is not used, so the
 * walk always covers the whole tree.
 */
using UnityEngine; 
using System;

namespace TabTale {
	public static class TreeVisitor {
		public static void Visit(Transform node, Func<Transform, bool> visitor) {
			visitor(node);
			for (int i = 0; i < node.childCount; i++) {
				Transform child = node.GetChild(i);
				Visit(child, visitor);
			}
		}
	}
}
