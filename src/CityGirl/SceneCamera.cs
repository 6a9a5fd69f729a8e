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
			// Distance divides by tan of half the field of view (vertical; times the aspect for
			// the width), taking the larger of the half width's and the half height's.
			var dist = Mathf.Max(dim.x / 2 / (cam.aspect * Mathf.Tan(cam.fieldOfView*Mathf.PI/360)), dim.y / 2 / Mathf.Tan(cam.fieldOfView*Mathf.PI/360));	
			transform.position = p - dir * dist;
		}
	}
}
