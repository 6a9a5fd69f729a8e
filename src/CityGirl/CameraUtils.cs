using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// World positions of a scene's four edges (left, right, top, bottom), copied from the edge
	/// transforms, that the scene camera must not look past.
	/// </summary>
	public struct Edges
	{
		public Vector3 left;
		public Vector3 right;
		public Vector3 top;
		public Vector3 bottom;
	}

	/// <summary>
	/// Camera maths for scenes seen by a camera looking along its forward axis at the scene plane:
	/// how much of the plane the camera sees, and where the camera may stand so that it sees
	/// nothing beyond the scene edges.
	/// </summary>
	public static class CameraUtils
	{
		/// <summary>
		/// Moves the camera back inside the edges on the allowed axes and returns the move made
		/// (zero when it was inside). When the scene is narrower (or lower) than the view, the
		/// camera is centred between the edges on that axis.
		/// </summary>
		public static Vector2 FixCameraToBoundries(Camera camera, Transform cameraTransform, Edges edges, bool allowHorizontalMove, bool allowVerticalMove)
		{
			var position = cameraTransform.position;
			var fix = Vector2.zero;
			if (allowHorizontalMove)
			{
				fix.x = Clamp(position.x,
					GetLeftMostCameraPosInScene(camera, edges.left, position.z),
					GetRightMostCameraPosInScene(camera, edges.right, position.z)) - position.x;
			}
			if (allowVerticalMove)
			{
				fix.y = Clamp(position.y,
					GetBottomMostCameraPosInScene(camera, edges.bottom, position.z),
					GetTopMostCameraPosInScene(camera, edges.top, position.z)) - position.y;
			}
			if (fix.x != 0 || fix.y != 0)
			{
				cameraTransform.position = new Vector3(position.x + fix.x, position.y + fix.y, position.z);
			}
			return fix;
		}

		/// <summary>
		/// The smallest camera x at which the left edge is not inside the view. cameraZ is the
		/// camera's depth to measure with; infinity means where the camera is now.
		/// </summary>
		public static float GetLeftMostCameraPosInScene(Camera camera, Vector3 leftEdge, float cameraZ = float.PositiveInfinity)
		{
			return leftEdge.x + ViewSize(camera, leftEdge, cameraZ).x / 2f;
		}

		public static float GetRightMostCameraPosInScene(Camera camera, Vector3 rightEdge, float cameraZ = float.PositiveInfinity)
		{
			return rightEdge.x - ViewSize(camera, rightEdge, cameraZ).x / 2f;
		}

		public static float GetTopMostCameraPosInScene(Camera camera, Vector3 topEdge, float cameraZ = float.PositiveInfinity)
		{
			return topEdge.y - ViewSize(camera, topEdge, cameraZ).y / 2f;
		}

		public static float GetBottomMostCameraPosInScene(Camera camera, Vector3 bottomEdge, float cameraZ = float.PositiveInfinity)
		{
			return bottomEdge.y + ViewSize(camera, bottomEdge, cameraZ).y / 2f;
		}

		/// <summary>
		/// The world point the centre of the screen shows on the scene plane (z = 0).
		/// </summary>
		public static Vector3 GetScreenCenterInWorldPoint(Camera camera)
		{
			if (camera == null)
				return Vector3.zero;
			return camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, Mathf.Abs(camera.transform.position.z)));
		}

		/// <summary>
		/// Width and height of the scene plane (z = 0) that the main camera shows; zero without a
		/// main camera.
		/// </summary>
		public static Vector2 CalculateScreenSizeInWorldCoords()
		{
			var camera = Camera.main;
			if (camera == null)
				return Vector2.zero;
			return ViewSize(camera, Mathf.Abs(camera.transform.position.z));
		}

		private static Vector2 ViewSize(Camera camera, Vector3 planePoint, float cameraZ)
		{
			float z = float.IsInfinity(cameraZ) ? camera.transform.position.z : cameraZ;
			return ViewSize(camera, Mathf.Abs(planePoint.z - z));
		}

		private static Vector2 ViewSize(Camera camera, float distance)
		{
			var bottomLeft = camera.ViewportToWorldPoint(new Vector3(0f, 0f, distance));
			var topRight = camera.ViewportToWorldPoint(new Vector3(1f, 1f, distance));
			return new Vector2(Mathf.Abs(topRight.x - bottomLeft.x), Mathf.Abs(topRight.y - bottomLeft.y));
		}

		/// <summary>
		/// The value kept between min and max; their middle when min is above max.
		/// </summary>
		private static float Clamp(float value, float min, float max)
		{
			return min > max ? (min + max) / 2f : Mathf.Clamp(value, min, max);
		}
	}
}
