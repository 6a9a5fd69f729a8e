/*
 * Moves the player avatar and the camera in response to game signals. Camera stops, registration
 * and party-panel opening send a PositionSignalData on destinationSetSignal. Listeners of that
 * signal do the actual placement. Walk and arrival signals keep _avatarDestination current. While
 * an inner panel is open, each destination change tweens the camera so the panel fits beside the
 * avatar. _isCameraMoving, driven by the move and stop signals, decides whether a newly opened
 * panel re-centres the camera at once or waits for the next destination update.
 */
using System;
using strange.extensions.signal.impl;
using UnityEngine;
using TabTale.CityGirl.AvatarSystem;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.CityGirl
{
	public class AvatarPositioning : GameView
	{
		/// <summary>
		/// Payload of AvatarDestinationSignal. The parameterless constructor leaves a null camera,
		/// a ViewPortX of 0 and every flag false.
		/// </summary>
		[Serializable]
		public class PositionSignalData
		{
			public float ViewPortX;
			public Camera SceneCamera;
			public bool Force;
            public bool IsWorldPoint;
            public bool ForcePosition;

            public PositionSignalData(Camera camera, float x , bool force, bool isWorldPoint = false, bool forcePosition = false)
			{
				SceneCamera = camera;
				ViewPortX = x;
				Force = force;
                IsWorldPoint = isWorldPoint;
                ForcePosition = forcePosition;
            }

			public PositionSignalData()
			{
			}
		}

        /// <summary>
        /// Horizontal viewport fraction used as the avatar's target when the camera stops. It is
        /// mirrored to 1 minus itself after a leftward camera move.
        /// </summary>
        public float startWalkSensitivity = .5f;
        public float createPartyAvatarXPosition;
        public float createPartyCameraPosition;
        public float baseCameraMovementForPanel = 5.2f;

        public float distanceFromPanel = 1.3f;
        public bool shouldAdaptPanelDistanceToScreenWidth = true;
        public float minimumDistanceFromPanel = 0.9f;

        public Camera sceneCamera;
        public bool canPanelOpenFromLeft;

        private Vector3 _avatarDestination;
        /// <summary>
        /// Camera position at the last stop or refresh; the next stop compares against it to learn
        /// which way the camera moved.
        /// </summary>
        private Vector3 _lastCamarPos;
        /// <summary>
        /// Set by each panel toggle; while true, every destination update re-centres the camera on
        /// the avatar and panel.
        /// </summary>
        private bool _updateCameraToShowPanel;
        
        private bool _isCameraMoving;

        public float _viewportWidthInWorldPoints;

        public bool drawDestination;
        private AvatarSystem.PlayerAvatar _playerAvatar;
        [ReadOnly]
        public Vector3 panelPosition;
        private PositionSignalData _lastSignalData;
        [ReadOnly]
        public float cameraTarget;

        /// <summary>
        /// Time.time of the last dispatch from PositionAvatarInScene; stays -1 until the first one.
        /// </summary>
        private float _lastPositionCalculation = -1.0f;

        #region Signals

        [Inject]
        public CameraStopSignal cameraStopSignal { get; set; }

        [Inject]
        public CameraMoveSignal cameraMoveSignal { get; set; }

        [Inject]
        public AvatarDestinationSignal destinationSetSignal { get; set; }

        [Inject]
        public InnerPopupToggleSignal innerPopupToggleSignal { get; set; }

        [Inject]
        public WalkStartedSignal walkStartedSignal { get; set; }

        [Inject]
        public WalkTargetChangedSignal walkTargetChangedSignal { get; set; }

        [Inject]
        public IAvatarEngine IAvatarEngine { get; set; }

        [Inject]
        public AvatarReachedDestinationSignal avatarInDestination { get; set; }

        [Inject]
        public WaitForAvatarInDestination waitForAvatar { get; set; }

        [Inject]
        public PositionAvatarForPartySignal positionAvatarForPartySignal { get; set; }

        #endregion

        /// <summary>
        /// Finds the PlayerAvatar lazily and caches it. Unity's overloaded null check makes a
        /// destroyed avatar trigger a new search; the result can still be null.
        /// </summary>
        public AvatarSystem.PlayerAvatar playerAvatar
        {
            get
            {
                if (_playerAvatar != null)
                {
                    return _playerAvatar;
                }
                _playerAvatar = FindObjectOfType<AvatarSystem.PlayerAvatar>();
                return _playerAvatar;
            }
        }

        /// <summary>
        /// Editor aid: marks the destination with a small sphere and a 10-unit vertical line.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (drawDestination)
            {
                Gizmos.DrawSphere(_avatarDestination, 0.1f);
                Gizmos.color = Color.red;
                Gizmos.DrawLine(new Vector3(_avatarDestination.x, _avatarDestination.y - 5), new Vector3(_avatarDestination.x, _avatarDestination.y + 5));
            }
        }

        /// <summary>
        /// The camera fallback must be set before base.Awake, because registration and the
        /// OnRegister dispatch that uses sceneCamera happen there.
        /// </summary>
        protected override void Awake()
        {
            if (sceneCamera == null)
            {
                sceneCamera = Camera.main;
            }
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            RefreshPosition();
        }

        /// <summary>
        /// Resyncs the cached destination and last camera position to the current scene and clears
        /// the moving flag. Start calls it after registration.
        /// </summary>
        public void RefreshPosition()
        {
            if (playerAvatar != null)
            {
                _avatarDestination = playerAvatar.transform.position;
            }

            _lastCamarPos = sceneCamera.transform.position;
            _isCameraMoving = false;
        }

        protected override void OnRegister()
		{
			base.OnRegister();
			// Ensure the position is right
			PositionAvatarInScene(sceneCamera, startWalkSensitivity, true);
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			cameraStopSignal.AddListener(OnCameraStops);
            innerPopupToggleSignal.AddListener(OnPanelToggled);
            walkStartedSignal.AddListener(OnWalkStarted);
			IAvatarEngine.PlayerAvatarShown += HandlePlayerAvatarShown;
			walkTargetChangedSignal.AddListener(OnWalkTargetChanged);
			cameraMoveSignal.AddListener(OnCameraMove);
			avatarInDestination.AddListener(OnAvatarReachedDestination);
			positionAvatarForPartySignal.AddListener(MoveAvatarToPartyCreatePosition);
		}

		protected override void RemoveListeners()
		{
			walkStartedSignal.RemoveListener(OnWalkStarted);
			cameraStopSignal.RemoveListener(OnCameraStops);
			innerPopupToggleSignal.RemoveListener(OnPanelToggled);
			IAvatarEngine.PlayerAvatarShown -= HandlePlayerAvatarShown;
			walkTargetChangedSignal.RemoveListener(OnWalkTargetChanged);
			cameraMoveSignal.RemoveListener(OnCameraMove);
			avatarInDestination.RemoveListener(OnAvatarReachedDestination);
			positionAvatarForPartySignal.RemoveListener(MoveAvatarToPartyCreatePosition);
			// Base teardown runs last, mirroring AddListeners, where base runs first.
			base.RemoveListeners();
		}

		/// <summary>
		/// A move signal whose from equals to doesn't count as movement.
		/// </summary>
		void OnCameraMove(Vector3 from, Vector3  to)
		{
			if (from != to)
			{
				_isCameraMoving = true;
			}
		}

		private void OnCameraStops(Camera cam, bool force)
		{
			_isCameraMoving = false;

			var newSensitivity = startWalkSensitivity;
			// The camera moved left since the last stop, so the fraction is mirrored. For example,
			// 0.3 becomes 0.7, and 0.5 stays 0.5.
			if (_lastCamarPos.x > sceneCamera.transform.position.x)
			{
				newSensitivity = 1- newSensitivity;
			}
			_lastCamarPos = sceneCamera.transform.position;
			PositionAvatarInScene(cam,  newSensitivity, force);
		}

		/// <summary>
		/// The parameter shadows the playerAvatar property; only the shown avatar's position is
		/// used.
		/// </summary>
		private void HandlePlayerAvatarShown(AvatarSystem.PlayerAvatar playerAvatar)
		{
			_avatarDestination = playerAvatar.transform.position;
		}

        private void OnWalkStarted(Vector3 request, Vector3 destination)
		{
			// The destination is updated before waitForAvatar is dispatched, so any panel
			// re-centring happens first.
			UpdateDestination(destination);
			waitForAvatar.Dispatch();
		}

        private void OnAvatarReachedDestination()
        {
            if (playerAvatar == null)
            {
                return;
            }

            UpdateDestination(playerAvatar.transform.position);
        }

		private void OnWalkTargetChanged(Vector3 destination)
		{
			UpdateDestination(destination);
		}

		/// <summary>
		/// Only opening acts. createPartyAvatarXPosition is sent as a world point with
		/// forcePosition, and the camera is tweened to createPartyCameraPosition. Closing does
		/// nothing here.
		/// </summary>
		private void MoveAvatarToPartyCreatePosition(bool isOpened)
		{
			if(isOpened)
			{
				PositionAvatarInScene(sceneCamera, createPartyAvatarXPosition, true, true, true);
				MoveCamera(createPartyCameraPosition);
			}
		}

        /// <summary>
        /// The parameter shadows the panelPosition field, hence this. Closing only clears
        /// _updateCameraToShowPanel. An opening panel seen while the camera moves only records its
        /// position.
        /// </summary>
        private void OnPanelToggled(bool isOpening, Vector3 panelPosition)
        {
            _updateCameraToShowPanel = isOpening;

            // only try to move the camera and focus on the avatar if it is already not moving
			// otherwise the focus will happen when the camera stops  
            if (isOpening == true)
            {
                if (!_isCameraMoving)
                {
                    MoveCameraToShowPanelNextToAvatar();
                }
                else
                {
                    this.panelPosition = panelPosition;
                }
            }
        }

        private void OnAvatarDestinationUpdated()
        {
            if (!_updateCameraToShowPanel)
            {
                return;
            }
            MoveCameraToShowPanelNextToAvatar();
        }

        private void UpdateDestination(Vector3 dest)
        {
            _avatarDestination = dest;
            OnAvatarDestinationUpdated();
        }

        public void SetAvatarPosition(float ratio)
        {
            PositionAvatarInScene(sceneCamera, ratio, true);
        }

        public float LastPositionCalculation
        {
            get
            {
                return _lastPositionCalculation;
            }
        }

        /// <summary>
        /// Logs and returns on a null camera without touching the timestamp. Otherwise it records
        /// Time.time, keeps the payload in _lastSignalData and broadcasts it.
        /// </summary>
        private void PositionAvatarInScene(Camera cam, float viewportX , bool force , bool isWorldPoint = false, bool forcePosition = false)
		{
			if (cam == null)
			{
                Logger.LogError(LoggerModules.AvatarPosition, "PositionAvatarInScene cam is null!");
				return;
            }

            _lastPositionCalculation = Time.time;
			_lastSignalData = new PositionSignalData(cam, viewportX, force, isWorldPoint, forcePosition);
			destinationSetSignal.Dispatch(_lastSignalData);
		}
        
		/// <summary>
		/// Computes a camera X that leaves room for the panel beside the avatar. Adaptive spacing
		/// is baseCameraMovementForPanel minus the viewport width in world units, floored at
		/// minimumDistanceFromPanel. For example, 5.2 - 3.5 = 1.7, while 5.2 - 4.6 = 0.6 is raised
		/// to 0.9. It requires a FixCameraToBoundaries in the scene and a Camera on this object.
		/// </summary>
		private void MoveCameraToShowPanelNextToAvatar()
		{
			_viewportWidthInWorldPoints = CameraUtils.CalculateScreenSizeInWorldCoords().x;
            // Resets the field each call so a previous negated or adapted value doesn't carry over
            // when adaptation is off.
            distanceFromPanel = 1.3f;
            if (shouldAdaptPanelDistanceToScreenWidth)
			{
				distanceFromPanel = baseCameraMovementForPanel - _viewportWidthInWorldPoints;
				distanceFromPanel = Mathf.Max(distanceFromPanel, minimumDistanceFromPanel);
			}

			var leftest = FindObjectOfType<FixCameraToBoundaries>().GetLeftMostCameraPosition();
			var cameraPosition = GetComponent<Camera>().transform.position;
			// The panel may open on the left only if the camera is more than half a viewport right
			// of its leftmost allowed X. Then an avatar in the right half of the view flips the
			// offset, so the camera ends up left of the avatar.
			if ( cameraPosition.x - leftest > _viewportWidthInWorldPoints/2 && canPanelOpenFromLeft)
			{
				if (GetComponent<Camera>().WorldToViewportPoint(_avatarDestination).x > .5f)
				{
					distanceFromPanel = -distanceFromPanel;
				}
			}

			// The local shadows the cameraTarget field; MoveCamera stores the clamped value in the
			// field.
			float cameraTarget = _avatarDestination.x + distanceFromPanel;
			MoveCamera(cameraTarget);
		}

		/// <summary>
		/// Cancelling running tweens on the camera keeps a new target from fighting an older tween.
		/// When a FixCameraToBoundaries exists, the target is clamped to its range. For example,
		/// with left 0 and right 10, -2 becomes 0 and 12 becomes 10. The camera's local X then
		/// eases there over 0.5 s.
		/// </summary>
		public void MoveCamera (float target)
		{
			LeanTween.cancel(GetComponent<Camera>().gameObject);

			var fixCamera = FindObjectOfType<FixCameraToBoundaries>();
			if ( fixCamera )
			{
				target = Mathf.Max(fixCamera.GetLeftMostCameraPosition(), target);
				target = Mathf.Min(fixCamera.GetRightMostCameraPosition(), target);
            }
            cameraTarget = target;
			LeanTween.moveLocalX(GetComponent<Camera>().gameObject, target, .5f).setEase(LeanTweenType.easeInOutSine);
		}
	}
}
