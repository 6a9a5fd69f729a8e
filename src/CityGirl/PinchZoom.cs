/*
 * Two-finger pinch zoom for an orthographic camera, plus camera signal types. On each frame with
 * exactly two touches not over UGUI, the change in finger distance adjusts orthographicSize,
 * clamped between half and all of the starting size. The static zoomLevel records the resulting
 * magnification, from 1 to 2. Lifting either finger dispatches ZoomEndedSignal.
 */
using UnityEngine;
using System;
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;

namespace TabTale.CityGirl
{
	public class CameraStopSignal : Signal<Camera, Boolean>{}
	public class CameraMoveSignal : Signal<Vector3, Vector3>{}
	public class ForceStopCameraMoveSignal : Signal{}

	public class PinchZoom : View
	{
		public float orthoZoomSpeed = 1;        // The rate of change of the orthographic size in orthographic mode.
		public float orgCameraSize;

        public static float zoomLevel = 1;

		[Inject]
		public ZoomEndedSignal zoomEndedSignal {get;set;}

		protected override void Start ()
		{
			base.Start();
			orgCameraSize = this.GetComponent<Camera>().orthographicSize;
			// Replaces any inspector value for orthoZoomSpeed.
			orthoZoomSpeed = 3f;
            zoomLevel = 1;
		}

		void Zoom(Vector2 touchZeroPosition, Vector2 touchOnePosition, Vector2 touchZeroPrevPos, Vector2 touchOnePrevPos)
		{
       
			// Find the difference in the distances between each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZeroPosition - touchOnePosition).magnitude;
            // Fingers closing from 200 to 190 px give +10, which grows the size by 30 at speed 3
            // (zoom out); spreading the fingers shrinks it.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
            this.GetComponent<Camera>().orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
            this.GetComponent<Camera>().orthographicSize = Mathf.Clamp(this.GetComponent<Camera>().orthographicSize, orgCameraSize/2, orgCameraSize);
            // With orgCameraSize 10 and a clamped size of 5, zoomLevel is 2.
            zoomLevel = orgCameraSize / this.GetComponent<Camera>().orthographicSize;

		}
	

		void Update()
        {
            if (Input.touchCount == 2)
            {
				// Frames where IsTouchingUGUI reports a UI touch neither zoom nor dispatch the
				// zoom-ended signal.
				if (TouchUtils.IsTouchingUGUI( ))
					return;
                // Store both touches.
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Find the position in the previous frame of each touch.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
				
                Zoom(touchZero.position, touchOne.position, touchZeroPrevPos, touchOnePrevPos);

		
				if(touchOne.phase == TouchPhase.Ended || touchZero.phase == TouchPhase.Ended)
				{
					zoomEndedSignal.Dispatch();
				}

            }
		}

	}


	public class ZoomEndedSignal: Signal{}


}
