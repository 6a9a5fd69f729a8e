using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Each frame, places the camera along the background's normal, far enough back to frame the
	/// given size.
	/// </summary>
	public class SceneCamera : GameView
	{
		public GameObject background;
		public float orthographicSize;

		public Vector3 normal = new Vector3(0,0,1);

		protected override void OnUpdate()
		{
			UpdateCamera();
		}

		void UpdateCamera()
		{
			var p = background != null ? background.transform.position : Vector3.zero;
			var dir = normal;
			if (background != null)
				dir = background.transform.rotation * normal;
			var cam = GetComponent<Camera> ();
			var height = orthographicSize;
			var width = cam.aspect * orthographicSize;
			var dim = new Vector2(width, height);
			// Distance uses tan of the full field of view, taking the larger of half width and
			// half height.
			var dist = Mathf.Max(dim.x / 2 * Mathf.Tan(cam.fieldOfView*Mathf.PI/180), dim.y / 2 * Mathf.Tan(cam.fieldOfView*Mathf.PI/180));	
			transform.position = p - dir * dist;
		}
	}
}
