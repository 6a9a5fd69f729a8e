using UnityEngine;
using UnityEngine.UI;

namespace TabTale
{
	/// <summary>
	/// Where the player touches (the first touch, else the mouse): over the UI or not, and at which
	/// world point.
	/// </summary>
	public static class TouchUtils
	{
		/// <summary>
		/// True while the pointer is over a shown UI graphic, so scene objects under the UI must
		/// ignore the touch. Graphics are tested as on a screen-space overlay canvas, where world
		/// units are screen pixels.
		/// </summary>
		public static bool IsTouchingUGUI()
		{
			Vector2 point = PointerPosition();
			var corners = new Vector3[4];
			foreach (var graphic in Object.FindObjectsOfType<Graphic>())
			{
				if (!graphic.isActiveAndEnabled || graphic.GetComponentInParent<Canvas>() == null)
					continue;
				graphic.rectTransform.GetWorldCorners(corners);
				if (point.x >= corners[0].x && point.x <= corners[2].x && point.y >= corners[0].y && point.y <= corners[2].y)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The world point under the pointer on the scene plane (z = 0) as the camera sees it.
		/// </summary>
		public static Vector3 TouchPointToWorldPoint(Camera camera)
		{
			Vector2 point = PointerPosition();
			var viewport = new Vector3(point.x / Screen.width, point.y / Screen.height, Mathf.Abs(camera.transform.position.z));
			return camera.ViewportToWorldPoint(viewport);
		}

		private static Vector2 PointerPosition()
		{
			return Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
		}
	}
}
