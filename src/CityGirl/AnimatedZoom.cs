/*
 * Animates the camera toward a target transform while shrinking its orthographic size to two
 * thirds of the original, with a mask blocking input for the whole tween. It dispatches a started
 * signal first, a changed signal on every tween step and an ended signal at the end. Start must
 * run first so the original size is captured.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
	public class AnimatedZoom : GameView
	{
		public GameObject eventBlockerMask;

		[Inject]
		public ZoomEndedSignal zoomEndedSignal {get;set;}

		[Inject]
		public ZoomChangedSignal zoomChangedSignal { get; set;}

		[Inject]
		public ZoomStartedSignal zoomStartedSignal  { get; set;}

		private float _orgCameraSize;
		private float _zoomTime = 1.0f;

		protected override void Start()
		{
			base.Start ();
			_orgCameraSize = GetComponent<Camera>().orthographicSize;
		}

		public void StartZoomAnimation(Transform t)
		{
			zoomStartedSignal.Dispatch();
			eventBlockerMask.SetActive (true);
			LeanTween.moveLocalX(this.gameObject, t.position.x, _zoomTime).setEase(LeanTweenType.easeInOutSine);
			LeanTween.moveLocalY(this.gameObject, t.position.y, _zoomTime).setEase(LeanTweenType.easeInOutSine);
			// Example: an original size of 6 tweens down to 4, and each step reports 6 divided by
			// the current size as the zoom factor, ending at 1.5.
			LeanTween.value(gameObject, UpdateZoom, _orgCameraSize, _orgCameraSize * 2/3, _zoomTime).
			setOnComplete( OnZoomComplete ).
			setEase(LeanTweenType.easeInOutSine);
		}

		void OnZoomComplete()
		{
			eventBlockerMask.SetActive (false);
			zoomEndedSignal.Dispatch();
		}

		void UpdateZoom(float zoomValue)
		{
			GetComponent<Camera>().orthographicSize = zoomValue;
			zoomChangedSignal.Dispatch( _orgCameraSize / zoomValue);
		}
	}
}
