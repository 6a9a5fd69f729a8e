/*
 * Pans or zooms the camera by tweening its transform with LeanTween, clamping each target to
 * limits from a FixCameraToBoundaries found in the scene. Horizontal moves are refused while a
 * zoom is in progress, as tracked through the zoom signals. By default they are also refused while
 * another tween runs on the camera. Every finished move clears the animating flag, raises
 * OnCameraMoveCompleteEvent, dispatches the camera stop signal and hides the optional mask.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
	public class MoveCameraToPoint : GameView
	{
		public CameraMovementData cameraMoveData;
		public float moveTime = 0.5f;
		public GameObject movieModeMask = null;
		private Vector3 _target;
		private bool _isAnimating;
		private bool _isZooming;
		private float _originalCameraZ;

		[Inject]
		public ZoomEndedSignal zoomEndedSignal { get; set;}

		[Inject]
		public ZoomStartedSignal zoomStartedSignal { get; set;}

		[Inject]
		public CameraStopSignal cameraStopSignal { get; set;}

		public event System.Action OnCameraMoveCompleteEvent = delegate { };

		public bool IsAnimating { get { return _isAnimating; } }

		protected override void Start()
		{
			if (cameraMoveData == null)
			{
				Logger.LogError(LoggerModules.CityGirl, "cameraMoveData is null in MoveCameraToPosition.Start()");
				return;
			}
			// MoveAndZoom computes its target depth relative to this starting depth.
			_originalCameraZ = cameraMoveData.cameraTransform.position.z;
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			zoomStartedSignal.AddListener(ZoomingStarted);
			zoomEndedSignal.AddListener(ZoomingEnded);
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			zoomStartedSignal.RemoveListener(ZoomingStarted);
			zoomEndedSignal.RemoveListener(ZoomingEnded);
		}

		private void ZoomingStarted()
		{
			_isZooming = true;
		}

		private void ZoomingEnded()
		{
			_isZooming = false;
		}

		public float MoveCameraX(Vector3 currTarget, bool cancelPrevious = false)
		{
			// The limits are queried at the camera's current depth, because the boundary methods
			// take a depth argument.
			float cameraZ = cameraMoveData.cameraTransform.position.z;
			Vector2 target = GetAdjustedTarget(currTarget, cameraZ);

			return MoveCameraX(target.x, cancelPrevious);
		}

		/// <summary>
		/// Returns 0 when the move is refused, either during a zoom or while a tween runs and
		/// cancelPrevious is false. Otherwise it returns the current x minus the target x, so a
		/// positive result means the camera moves toward smaller x.
		/// </summary>
		float MoveCameraX(float x, bool cancelPrevious = false)
		{
			if (_isZooming)
				return 0;
			if (LeanTween.isTweening(cameraMoveData.cameraTransform.gameObject))
			{
				if (cancelPrevious)
				{
					LeanTween.cancel(cameraMoveData.cameraTransform.gameObject);
				}
				else
				{
					return 0;
				}
			}
			if (movieModeMask != null)
				movieModeMask.SetActive(true);
			float camX = cameraMoveData.cameraTransform.position.x;
			float diffX = camX - x;
			// Duration grows with distance and is clamped to 0.2 to 1.5 seconds. With moveTime
			// 0.5, a 1-unit move takes 0.5 s, a 0.2-unit move takes 0.2 s and a 5-unit move takes
			// 1.5 s.
			float time = Mathf.Clamp(moveTime * Mathf.Abs(diffX), 0.2f, 1.5f);
			time = Mathf.Min(Mathf.Max(moveTime * Mathf.Abs(diffX), 0.2f), 1.5f);
			_isAnimating = true;
			LeanTween.moveX(cameraMoveData.cameraTransform.gameObject, x, time).
			setEase(LeanTweenType.easeInOutSine).
			setOnComplete(OnCompleteCameraMove);
			return diffX;
		}

		public void MoveToScreenLeft()
		{
			var border = GameObject.FindObjectOfType<FixCameraToBoundaries>();
			// Goes to the leftmost allowed x under the same refusal rules as any other horizontal
			// move.
			float x = border.GetLeftMostCameraPosition(float.PositiveInfinity);
			MoveCameraX(x);
		}

		public void MoveToScreenRight()
		{
			var border = GameObject.FindObjectOfType<FixCameraToBoundaries>();
			float x = border.GetRightMostCameraPosition(float.PositiveInfinity);
			MoveCameraX(x);
		}

		public void MoveAndZoom(Vector3 target)
		{
			// Example: a starting camera depth of -10 and a target z of 0 give z = -7.52 and a
			// camera target depth of -10 - (-7.52) = -2.48.
			float z = -7.52f - target.z;
			float cameraTargetZ = _originalCameraZ - z;
			Vector2 targetXy = GetAdjustedTarget(target, cameraTargetZ);
			// Unlike MoveCameraX, this always cancels any running camera tween, ignores the zoom
			// flag and does not activate the mask.
			LeanTween.cancel(cameraMoveData.cameraTransform.gameObject);

			_isAnimating = true;
			Vector3 goTo = new Vector3(targetXy.x, targetXy.y, cameraTargetZ);
			LeanTween.move(cameraMoveData.cameraTransform.gameObject, goTo, moveTime).
			setEase(LeanTweenType.easeInOutSine).
			setOnComplete(OnCompleteCameraMove);
		}

		public void CancelZoom()
		{
		}

		/// <summary>
		/// Clamps x between the left and right limits and y between the bottom and top limits for
		/// the given depth; with limits of -5 to 5, a target x of 8 gives 5.
		/// </summary>
		private Vector2 GetAdjustedTarget(Vector3 currTarget,float cameraTargetZ)
		{
			var border = GameObject.FindObjectOfType<FixCameraToBoundaries>();
			float left = border.GetLeftMostCameraPosition(cameraTargetZ);
			float right = border.GetRightMostCameraPosition(cameraTargetZ);
			float top = border.GetTopMostCameraPosition(cameraTargetZ);
			float bottom = border.GetBottomMostCameraPosition(cameraTargetZ);
			float x = Mathf.Min(Mathf.Max(left,currTarget.x),right);
			float y = Mathf.Min(Mathf.Max(bottom,currTarget.y),top);
			return new Vector2(x,y);
		}

		/// <summary>
		/// Runs at the end of both horizontal moves and move-and-zoom tweens.
		/// </summary>
		private void OnCompleteCameraMove()
		{
			_isAnimating = false;
			OnCameraMoveCompleteEvent();
			cameraStopSignal.Dispatch(cameraMoveData.contentCamera,true);

			if (movieModeMask != null)
				movieModeMask.SetActive(false);
		}
	}
}
