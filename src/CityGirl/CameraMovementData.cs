/*
 * Holds inspector-set references for camera panning: the camera, the transform to move, flags for
 * each axis and four edge markers.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
	[System.Serializable]
	public struct SceneEdges
	{
		public Transform left;
		public Transform right;
		public Transform top;
		public Transform bottom;

		/// <summary>
		/// Midpoint of the left and right markers' x, so both must be assigned; for example, left
		/// at -4 and right at 10 give 3.
		/// </summary>
		public float GetCenterX()
		{
			Vector3 pos = right.position;
			return (pos.x + left.position.x) / 2;
		}
	}

	[System.Serializable]
	public class CameraMovementData : MonoBehaviour
	{
		public Camera contentCamera;
		public Transform cameraTransform;
		public bool allowHorizontalMove;
		public bool allowVerticalMove;

		public SceneEdges sceneEdges;
	}
}
