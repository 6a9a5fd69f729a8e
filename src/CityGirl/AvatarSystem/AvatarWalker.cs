/*
 * Moves the avatar's zone along x toward a destination taken from camera viewport signals,
 * snapping it to a nearby scene marker unless forced. OnDestinationSet records the screen edges
 * and calls UpdateDestination, which sets destinationX. On each update, ChaseDestination restarts
 * the walk if destinationX has changed, then runs the handler for the current WalkStage. A walk
 * has three parts: a turn away from standAngle that slides along the turn curve, a straight walk,
 * and a turn back that ends on destinationX. SetWalkStage is where stages change, and it raises
 * the stage, start, end and reached signals.
 */
namespace TabTale.CityGirl.AvatarSystem
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using TabTale.SceneManager;
    using UnityEngine;

    [RequireComponent(typeof(AvatarZone))]
    public class AvatarWalker : GameView
    {
        /// <summary>
        /// Optional parent whose children serve as the destination markers. When it is unset,
        /// markers are found by tag instead.
        /// </summary>
        public GameObject runway;

        private AvatarZone _avatarZone;

        private PlayerAvatar _playerAvatar;

        private LocalPlayerAnimationLogic _animationLogic;

        [ReadOnly]
        public int reachDestinationDelay = 0;

        public bool walkToDestination = true;

        /// <summary>
        /// World points of the camera viewport's left and right edges at mid height and at the
        /// walker's depth. Every OnDestinationSet refreshes them, and TeleportToBoundaries treats
        /// them as the visible range.
        /// </summary>
        private Vector3 _left;
        private Vector3 _right;
        /// <summary>
        /// Set by the first destination signal. StartChase waits for it before chasing begins.
        /// </summary>
        private bool _destinationSet;

        private bool drawDebugHelpers;

        [ReadOnly]
        public float oldDestination;
        
        /// <summary>
        /// Current step of the walk. Its default is Standing, and this class changes it only
        /// through SetWalkStage.
        /// </summary>
        [ReadOnly]
        public WalkStage walkStage;

        /// <summary>
        /// These hold the yaw, x position and time captured when the current stage began. The turn
        /// handlers measure their progress and translation from these values.
        /// </summary>
        [ReadOnly]
        public float stageTime;

        [ReadOnly]
        public float stageAngle;

        [ReadOnly]
        public float stagePosition;

        /// <summary>
        /// Inspector mirrors of the values most recently computed by UpdateAngles and HandleWalk.
        /// </summary>
        [ReadOnly]
        public float relativeAngle;

        [ReadOnly]
        public float relativeTargetAngle;

        [ReadOnly]
        public float deltaAngle;

        [ReadOnly]
        public float angle;

        [ReadOnly]
        public float angleDistance;

        [ReadOnly]
        public float deltaX;

        [ReadOnly]
        public float distanceX;

        [ReadOnly]
        public float startTurnPosition;

        [ReadOnly]
        public float turnDelta;

        [ReadOnly]
        public float distanceToTurn;

        /// <summary>
        /// Set once by StartChase. Until then OnUpdate does no chasing.
        /// </summary>
        private bool _chaseStarted;

        /// <summary>
        /// The raw point from the last destination update, before any snapping to a marker.
        /// </summary>
        [ReadOnly]
        public Vector3 requestedDestinationPosition;

        /// <summary>
        /// The point actually walked to, either a marker's position or the raw point. destinationX
        /// is normally its x, but Start seeds destinationX from the zone's own x without touching
        /// this field.
        /// </summary>
        [ReadOnly]
        public Vector3 destinationPosition;

        [ReadOnly]
        public float destinationX;

        /// <summary>
        /// Toggled through chaseDestinationSignal. While it is false, no stage handler runs.
        /// </summary>
        [ReadOnly]
        public bool chaseDestinationActive = true;

        /// <summary>
        /// Maps each stage to its per-frame handler. ChaseDestination indexes this map directly, so
        /// every WalkStage value needs an entry, and StartChase registers all seven.
        /// </summary>
        private IDictionary<WalkStage, Action> _handlers = new Dictionary<WalkStage, Action>();

        [Inject]
        public IAvatarEngine avatarEngine { get; set; }

        [Inject]
        public AvatarDestinationSignal destinationSetSignal { get; set; }

        [Inject]
        public AvatarReachedDestinationSignal destinationReachedSignal { get; set; }

        [Inject]
        public WaitForAvatarInDestination waitForAvatarWalk { get; set; }

        [Inject]
        public WalkStageChangedSignal walkStageChanged { get; set; }

        [Inject]
        public WalkStartedSignal walkStarted { get; set; }

        [Inject]
        public WalkEndedSignal walkEnded { get; set; }

        [Inject]
        public WalkTargetChangedSignal walkTargetChangedSignal { get; set; }

        [Inject]
        public ChaseDestinationSignal chaseDestinationSignal { get; set; }

        /// <summary>
        /// Acts only when the value actually changes. Turning chasing back on first moves an
        /// off-screen avatar to the screen edge so that it walks into view.
        /// </summary>
        private void OnChaseDestination(bool chase)
        {
            if (chase != chaseDestinationActive)
            {
                chaseDestinationActive = chase;
                if (chase)
                {
                    TeleportToBoundaries();
                }
            }
        }

        private AvatarZone AvatarZone 
        {
            get
            {
                if (_avatarZone == null)
                {
                    _avatarZone = GetComponent<AvatarZone>();
                }
                return _avatarZone;
            }
        }

        /// <summary>
        /// Without an engine, a fresh instance is created on every read, so the caller gets the
        /// field defaults.
        /// </summary>
        private AvatarWalkParameters WalkParameters
        {
            get
            {
                if (avatarEngine == null)
                {
                    return ScriptableObject.CreateInstance<AvatarWalkParameters>();
                }
                return avatarEngine.WalkParameters;
            }
        }

        #region implementation of GameView

        protected override void AddListeners()
        {
            base.AddListeners();
            destinationSetSignal.AddListener(OnDestinationSet);
            waitForAvatarWalk.AddListener(OnWaitForAvatarWalk);
            chaseDestinationSignal.AddListener(OnChaseDestination);
        }

        protected override void Start()
        {
            base.Start();
            _avatarZone = GetComponent<AvatarZone>();
            
            _playerAvatar = _avatarZone.Avatar;
           
            _animationLogic = _playerAvatar.GetComponent<LocalPlayerAnimationLogic>();
            // Starts in the idle animation to match the default Standing stage.
            _animationLogic.StopWalk();

            // Seeding both values with the current x means ChaseDestination sees no change, so no
            // walk starts until a destination arrives.
            destinationX = _avatarZone.transform.position.x;
            oldDestination = destinationX;

            StartCoroutine(StartChase());
        }

        protected override void RemoveListeners()
        {
            destinationSetSignal.RemoveListener(OnDestinationSet);
            waitForAvatarWalk.RemoveListener(OnWaitForAvatarWalk);
            chaseDestinationSignal.RemoveListener(OnChaseDestination);
            base.RemoveListeners();
        }

        private void OnTeleportAvatar()
        {
            Vector3 outPosition;
            Vector3 pos = transform.position;
            // Keeps y and z, jumps x straight to destinationX and faces standAngle, passing
            // through none of the walk stages.
            outPosition = new Vector3(pos.x, transform.position.y, transform.position.z);
            outPosition.x = destinationX;
            _avatarZone.transform.position = outPosition;
            Vector3 angles = _avatarZone.transform.rotation.eulerAngles;
            angles.y = WalkParameters.standAngle;
            _avatarZone.transform.rotation = Quaternion.Euler(angles);
            SendReachDestination();
            // Like in SetWalkStage, walkEnded is posted through the scene dispatcher instead of
            // being dispatched at once.
            SceneController.Current.Dispatcher.Post(
                () => walkEnded.Dispatch(requestedDestinationPosition, destinationPosition), 1);
        }

        private void OnWaitForAvatarWalk()
        {
            // While a walk is in progress, the reached signal comes later, when SetWalkStage
            // enters Standing.
            if (!walkStage.IsWalking())
            {
                SendReachDestination();
            }
        }

        private bool TeleportToBoundaries()
        {
            if (_playerAvatar == null) { return false; }
            // The avatar is treated as spanning one unit on either side of its x. It is moved only
            // when that whole span lies beyond a screen edge.
            float right = _playerAvatar.transform.position.x + 1;
            float left = _playerAvatar.transform.position.x - 1;
            if (right < _left.x || left > _right.x)
            {
                float delta = destinationX - transform.position.x;
                Vector3 newPos;
                Vector3 pos = transform.position;
                newPos = new Vector3(pos.x, transform.position.y, transform.position.z);
            
                // Places the zone walkScreenMargins past the edge it will walk in from. For
                // example, with edges at -5 and 5, a margin of 0.5, the zone at 20 and the
                // destination at 0, delta is -20, so x becomes 5.5.
                if (delta < 0)
                {
                    newPos.x = _right.x + WalkParameters.walkScreenMargins;
                }
                else
                {
                    newPos.x = _left.x - WalkParameters.walkScreenMargins;
                }
               
                _avatarZone.transform.position = newPos;
                return true;
            }
            return false;
        }

        private void OnDestinationSet(AvatarPositioning.PositionSignalData data)
        {
            // Depth from the camera to the walker, so that the viewport conversions land on the
            // walker's plane.
            float distance = transform.position.z - data.SceneCamera.transform.position.z;
            _left = data.SceneCamera.ViewportToWorldPoint(new Vector3(0,0.5f,distance));
            _right = data.SceneCamera.ViewportToWorldPoint(new Vector3(1, 0.5f, distance));
            _destinationSet = true;

            // When IsWorldPoint is set, ViewPortX is used directly as the world x, with y set to
            // 0.5 and z to the depth, instead of being converted from viewport space.
            Vector3 positionOnDestinationPlane = !data.IsWorldPoint ? data.SceneCamera.ViewportToWorldPoint(new Vector3(data.ViewPortX,0.5f,distance)) : 
                new Vector3(data.ViewPortX, 0.5f, distance);

            float diff = Math.Abs(positionOnDestinationPlane.x - destinationX);            
            // Moves of walkThreshold or less are ignored unless Force is set. ForcePosition is a
            // separate flag that decides whether UpdateDestination skips marker snapping.
            if (data.Force || diff > WalkParameters.walkThreshold)
            {
                UpdateDestination(positionOnDestinationPlane,data.ForcePosition);
            }
        }

        /// <summary>
        /// The left variable holds the nearest marker at or to the right of position, and right
        /// holds the nearest marker strictly to its left. When the walker is to the right of
        /// position and left exists, left wins. Otherwise right is chosen, and in the tag search
        /// left is the last fallback.
        /// </summary>
        public Transform FindNearestMarker(Vector3 position)
        {
            if(runway == null)
            {
                GameObject[] destinationObjs = GameObject.FindGameObjectsWithTag("avatarSceneLocation");
                if (destinationObjs == null)
                {
                    return null;
                }
                var left = destinationObjs.Where(point => position.x <= point.transform.position.x)
                                  .OrderBy(point => point.transform.position.DistanceTo(position))
                                  .FirstOrDefault();

                var right = destinationObjs.Where(point => position.x > point.transform.position.x)
                                  .OrderBy(point => point.transform.position.DistanceTo(position))
                                  .FirstOrDefault();
                if (transform.position.x > position.x && left != null)
                {
                    return left.transform;
                }
                if (right != null)
                {
                    return right.transform;
                }
                return left != null ? left.transform : null;
            }
            else
            {
                // When a runway is set, only its children are candidates and no tag search is
                // made.
                IEnumerable<Transform> destinationObjs = runway.transform.GetChildren();
                var left = destinationObjs.Where(point => position.x <= point.position.x)
                                  .OrderBy(point => VectorExtensions.DistanceTo(point.position, position))
                                  .FirstOrDefault();

                var right = destinationObjs.Where(point => position.x > point.position.x)
                                  .OrderBy(point => VectorExtensions.DistanceTo(point.position, position))
                                  .FirstOrDefault();
                if (transform.position.x > position.x && left != null)
                {
                    return left;
                }
                // In this branch the result falls back to right alone.
                return right;
            }
        }

        #endregion

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Does no chasing until StartChase has finished.
            if (_chaseStarted)
            {
                ChaseDestination();
            }
        }

        /// <summary>
        /// Reads the zone's x, so it depends on Start having assigned _avatarZone.
        /// </summary>
        public float Position { get { return _avatarZone.transform.position.x; } }

        private void ChaseDestination()
        {
            if (!chaseDestinationActive) 
            {
                return;
            }

            // A new target restarts the walk from whatever stage it is in, after first pulling an
            // off-screen avatar to the screen edge.
            if (destinationX != oldDestination)
            {
                TeleportToBoundaries();
                RestartWalk();
                oldDestination = destinationX;
            }
            // Runs one stage handler per frame. A handler that changes walkStage hands over to the
            // next stage's handler on the following frame.
            _handlers[walkStage].Invoke();
        }

        /// <summary>
        /// Diagnostic only. It logs a warning when the animation pose and walkStage disagree about
        /// walking, and changes neither.
        /// </summary>
        private void CheckPose()
        {
            if (_playerAvatar == null) { return; }
            if (_playerAvatar.AnimationController == null) { return; }

            AvatarPose pose = _playerAvatar.AnimationController.Pose;
            if (pose == null) { return; }

            if (pose == AvatarPose.Walk)
            {
                if (!walkStage.IsWalking())
                {
                    Logger.LogWarning(LoggerModules.AvatarPosition, string.Format("walking problem: pose is walking, stage is {0}", walkStage));
                }
            }
            else
            {
                if (walkStage.IsWalking())
                {
                    Logger.LogWarning(LoggerModules.AvatarPosition, string.Format("walking problem: pose is {0}, stage is {1}", pose.Name, walkStage));
                }
            }
        }

        private void SendReachDestination()
        {
            destinationReachedSignal.Dispatch();
        }

        public enum WalkStage
        {
            Standing,
            TurnToWalkRight,
            TurnToWalkLeft,
            TurnBackRight,
            TurnBackLeft,
            WalkRight,
            WalkLeft
        }

        /// <summary>
        /// The only place this class changes walkStage. It captures the yaw, x and time before any
        /// signal fires, so the new stage's turn math starts from this moment.
        /// </summary>
        private void SetWalkStage(WalkStage stage)
        {
            if (stage == walkStage) { return; }
            WalkStage oldStage = walkStage;
            walkStage = stage;
            stageAngle = _avatarZone.transform.rotation.eulerAngles.y;
            stagePosition = _avatarZone.transform.position.x;
            stageTime = Time.time;

            walkStageChanged.Dispatch(oldStage, stage, requestedDestinationPosition, destinationPosition);

            // The reached signal is dispatched immediately on entering Standing, while walkStarted
            // and walkEnded are posted through the dispatcher.
            if (stage == WalkStage.Standing)
            {
                SendReachDestination();
            }

            // IsWalking decides which stages count as walking, so start and end fire only when a
            // transition crosses that boundary.
            if (oldStage.IsWalking() && !stage.IsWalking())
            {
                SceneController.Current.Dispatcher.Post(
                    () => walkEnded.Dispatch(requestedDestinationPosition, destinationPosition), 1);
            }
            else if (!oldStage.IsWalking() && stage.IsWalking())
            {
                SceneController.Current.Dispatcher.Post(
                    () => walkStarted.Dispatch(requestedDestinationPosition, destinationPosition), 1);
            }
        }

        private void HandleStanding()
        {
            
        }

        /// <summary>
        /// Chooses the turn by the sign of the remaining distance. With destinationX 10 and
        /// Position 4, delta is 6, which gives TurnToWalkLeft, whose handlers move toward +x. A
        /// zero or negative delta gives TurnToWalkRight, which moves toward -x.
        /// </summary>
        private void RestartWalk()
        {
            _animationLogic.StartWalk();
            float delta = destinationX - Position;
            SetWalkStage(delta > 0 ? WalkStage.TurnToWalkLeft : WalkStage.TurnToWalkRight);
        }

        public bool ChaseActive { get { return _chaseStarted; } }

        /// <summary>
        /// Works out yaw relative to standAngle. Since eulerAngles.y lies in [0, 360), a standAngle
        /// of 180 and a yaw of 115 give a relative angle of -65.
        /// </summary>
        private void UpdateAngles(float targetAngle)
        {
            angle = _avatarZone.transform.rotation.eulerAngles.y;
            relativeAngle = angle - WalkParameters.standAngle;
            relativeTargetAngle = targetAngle;
            deltaAngle = targetAngle - relativeAngle;
            angleDistance = Mathf.Abs(deltaAngle);
        }

        private void HandleTurnBack(float turnDirection)
        {
            // Once the yaw is back at relative 0 the walk ends: entering Standing fires the
            // reached signal, and then the idle animation starts.
            if (!HandleTurn(turnDirection, turnDirection, 0))
            {
                SetWalkStage(WalkStage.Standing);
                _animationLogic.StopWalk();
            }
        }

        private void HandleTurnTo(float turnDirection)
        {
            // Turns toward walkRotationAngle in the turn's direction. Once there, the stage
            // switches to straight walking in the matching direction.
            if (!HandleTurn(turnDirection, WalkParameters.walkRotationAngle * turnDirection))
            {
                WalkStage nextStage = turnDirection > 0 ? WalkStage.WalkRight : WalkStage.WalkLeft;
                SetWalkStage(nextStage);
            }
        }

        /// <summary>
        /// Signed sideways offset at a given angle: the curve value at the turn fraction, times the
        /// amplitude, pointed along walkDirection.
        /// </summary>
        private float GetTranslationInTurn(float turnDirection, float walkDirection, float relativeAngle)
        {
            float pos = GetPositionInTurn(turnDirection, walkDirection, relativeAngle);
            float diff = WalkParameters.Get(pos);
            return diff * walkDirection;
        }

        /// <summary>
        /// Maps a relative angle to progress through the current kind of turn, from 0 at its start
        /// to 1 at its end, for each turn and walk direction pair. With walkRotationAngle 65,
        /// turning back clockwise runs from -65 to 0, so an angle of -32.5 gives (-32.5 + 65) / 65
        /// = 0.5.
        /// </summary>
        private float GetPositionInTurn(float turnDirection, float walkDirection, float relativeAngle)
        {
            // returning values from 0 1 (0-no turn | 1-complete turn)

            // clockwise
            float l;
            float x;
            if (turnDirection > 0)
            {
                // left-to-right
                if (walkDirection > 0)
                {
                    l = -WalkParameters.walkRotationAngle;
                    x = relativeAngle - l;
                }
                // right-to-left
                else
                {
                    l = 0;
                    x = relativeAngle;
                }
            }
            // counter-clockwise
            else
            {
                // right-to-left
                if (walkDirection > 0)
                {
                    l = 0;
                    x = -relativeAngle;
                }
                // left-to-right
                else
                {
                    l = WalkParameters.walkRotationAngle;
                    x = WalkParameters.walkRotationAngle - relativeAngle;
                }
            }
            return x / WalkParameters.walkRotationAngle;
        }

        /// <summary>
        /// Advances one frame of a turn. It returns false, leaving the position untouched, once the
        /// yaw is within degreeEpsilon of the target.
        /// </summary>
        private bool HandleTurn(float turnDirection, float walkDirection, float relativeTargetAngle)
        {
            UpdateAngles(relativeTargetAngle);

            if (angleDistance < WalkParameters.degreeEpsilon)
            {
                return false;
            }

            // The rotation is capped by the remaining distance so that it does not overshoot. An
            // angularVelocity of 90 at 0.02 s gives 1.8 degrees, but only 1 degree when 1 degree
            // is left. turnDirection alone sets the direction.
            float deltaAngle = WalkParameters.angularVelocity * Time.deltaTime;
            float angleToRotate = Mathf.Min(deltaAngle, angleDistance) * turnDirection;
            angle += angleToRotate;
            Vector3 result = _avatarZone.transform.rotation.eulerAngles;
            result.y = angle;
            _avatarZone.transform.rotation = Quaternion.Euler(result);

            float relativeAngle = angle - WalkParameters.standAngle;
            float startAngle = stageAngle - WalkParameters.standAngle;
            
            // The offset is measured from the stage's starting angle and added to stagePosition,
            // so a stage that begins partway through a turn moves on from where it began.
            float translation = GetTranslationInTurn(turnDirection, walkDirection, relativeAngle);
            float stageTranslation = GetTranslationInTurn(turnDirection, walkDirection, startAngle);
            float partialTranslation = translation - stageTranslation;
            
            float newX = stagePosition + partialTranslation;
            // Clamps x so that the turn never carries it past destinationX in the walking
            // direction.
            if (walkDirection > 0)
            {
                if (newX > destinationX)
                {
                    newX = destinationX;
                }
            }
            else
            {
                if (newX < destinationX)
                {
                    newX = destinationX;
                }
            }
            
            Vector3 newPosition = _avatarZone.transform.position;
            newPosition.x = newX;
            _avatarZone.transform.position = newPosition;

            return true;
        }
        
        /// <summary>
        /// When turning away, the walk goes opposite to the turn, so a turnDirection of 1 walks
        /// toward -x.
        /// </summary>
        private bool HandleTurn(float turnDirection, float relativeTargetAngle)
        {
            return HandleTurn(turnDirection, -turnDirection, relativeTargetAngle);
        }

        private void HandleTurnToWalkRight()
        {
            HandleTurnTo(1);
        }

        private void HandleTurnToWalkLeft()
        {
            HandleTurnTo(-1);
        }
        
        private void HandleTurnBackRight()
        {
            HandleTurnBack(1);
        }

        private void HandleTurnBackLeft()
        {
            HandleTurnBack(-1);
        }

        /// <summary>
        /// Walks straight toward destinationX. startTurnPosition sits TurnDistance short of the
        /// destination, the point from which the turn's sideways shift would land exactly on it.
        /// </summary>
        private void HandleWalk(float walkDirection)
        {
            CheckPose();
            
            startTurnPosition = destinationX - WalkParameters.TurnDistance * walkDirection;

            deltaX = destinationX - Position;
            distanceX = Mathf.Abs(deltaX);

            turnDelta = startTurnPosition - Position;
            distanceToTurn = Mathf.Abs(turnDelta);

            float step = WalkParameters.walkVelocity * Time.deltaTime;
            // Each step is walkVelocity times the frame time, and never more than the remaining
            // distance.
            float translation = Mathf.Min(step, distanceX) * walkDirection;
            // Switches to the turn back once the walker is no farther from the destination than
            // from the turn point. For example, with destination 10 and TurnDistance 0.2 the turn
            // point is 9.8, so when walking toward +x the switch comes at x 9.9 or beyond.
            if (distanceX <= distanceToTurn)
            {
                SetWalkStage(walkDirection < 0 ? WalkStage.TurnBackLeft : WalkStage.TurnBackRight);
            }
            else
            {
                Vector3 position = _avatarZone.transform.position;
                position.x += translation;
                _avatarZone.transform.position = position;
            }
        }

        private void HandleWalkLeft()
        {
            // WalkLeft moves toward +x and WalkRight toward -x, matching the turn stages that
            // RestartWalk chooses.
            HandleWalk(1);
        }

        private void HandleWalkRight()
        {
            HandleWalk(-1);
        }

        /// <summary>
        /// Registers a handler for every stage, then waits frame by frame for the avatar, the
        /// injected engine and a first destination before OnUpdate may start chasing.
        /// </summary>
        private IEnumerator StartChase()
        {
            _handlers[WalkStage.Standing] = HandleStanding;
            _handlers[WalkStage.TurnBackLeft] = HandleTurnBackLeft;
            _handlers[WalkStage.TurnBackRight] = HandleTurnBackRight;
            _handlers[WalkStage.TurnToWalkLeft] = HandleTurnToWalkLeft;
            _handlers[WalkStage.TurnToWalkRight] = HandleTurnToWalkRight;
            _handlers[WalkStage.WalkLeft] = HandleWalkLeft;
            _handlers[WalkStage.WalkRight] = HandleWalkRight;
            
            while (_playerAvatar == null || avatarEngine == null)
            {
                yield return null;
            }

            while (!_destinationSet)
            {
                yield return null;
            }

            _chaseStarted = true;
        } 
       
        /// <summary>
        /// A forced update, or one where no marker is found, takes the raw point. Otherwise the
        /// nearest marker is used only if it lies more than walkThreshold from the current
        /// destinationX. walkTargetChangedSignal fires only when the chosen point differs from
        /// destinationPosition.
        /// </summary>
        private void UpdateDestination(Vector3 destination, bool force)
        {
            requestedDestinationPosition = destination;
            Transform newDestination = FindNearestMarker(destination);
            if (newDestination == null || force)
            {
                if (destination != destinationPosition)
                {
                    walkTargetChangedSignal.Dispatch(destination);
                }
                destinationPosition = destination;
                destinationX = destination.x;
            }
            else
            {
                float diff = Math.Abs(newDestination.position.x - destinationX);
                if (diff > WalkParameters.walkThreshold)
                {
                    destination = newDestination.position;
                    if (destination != destinationPosition)
                    {
                        walkTargetChangedSignal.Dispatch(destination);
                    }
                    destinationPosition = newDestination.position;
                    destinationX = newDestination.position.x;
                }
            }
        }
    }
}
