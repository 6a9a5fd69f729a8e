/*
 * MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace TabTale {
	public class EditorWorkerThreadBehaviour : MonoBehaviour {
		public EditorWorkerThreadBehaviour() {

		}
	}
}
