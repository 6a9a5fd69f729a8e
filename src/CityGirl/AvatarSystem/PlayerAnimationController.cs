/*
 * Wraps the avatar's Animator and keeps a logical pose separate from what the animator is playing.
 * Pose changes travel as PoseChange objects. SetPose applies one right away, calling Exit on the
 * old pose and Enter on the new one, or queues it while the pose is locked; UnlockPose drains the
 * queue in order. When monitorAnimationStates is set, a coroutine watches layer 0 and records the
 * animator's own pose and transition. The class also tracks active reactions, raising
 * ReactionStarted and ReactionDone, and forwards Unity animation events both to subscribers and to
 * the PlayerAnimationEvent table.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using TabTale;

namespace TabTale.CityGirl.AvatarSystem
{
    [RequireComponent(typeof(PlayerAvatar))]
    public class PlayerAnimationController : MonoBehaviour
    {
        /// <summary>
        /// Starts with a no-op handler so it can be raised without a null check.
        /// </summary>
        public event Action<AnimationEvent> AnimationEventReceived = animationEvent => { };

        /// <summary>
        /// Subscribers run first, then the event is dispatched through PlayerAnimationEvent by its
        /// string parameter.
        /// </summary>
        private void OnAnimationEvent(AnimationEvent animationEvent)
        {
            AnimationEventReceived(animationEvent);
            PlayerAnimationEvent.HandleEvent(PlayerAvatar, animationEvent);
        }

        /// <summary>
        /// Advances the animator by t seconds in one step. The Animator is fetched lazily, and
        /// nothing happens if the object has none.
        /// </summary>
        public void Jump(float t)
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }

            if (_animator == null)
            {
                return;
            }

            _animator.Update(t);
        }

        /// <summary>
        /// Triggers set during the current frame, cleared in LateUpdate.
        /// </summary>
        private IList<string> _frameTriggers = new List<string>();

        private Animator _animator;
        private PlayerAvatar _playerAvatar;

        public bool monitorAnimationStates = false;

        private AnimatorStateInfo _animationStateInfo;
        private AvatarPose _animatorPose;
        private AnimatorTransitionInfo _animatorTransitionInfo;
        /// <summary>
        /// The nameHash of a default-constructed transition info. InTransition uses it as the
        /// no-transition marker.
        /// </summary>
        static int s_nullTransitionNameHash = new AnimatorTransitionInfo().nameHash;

        /// <summary>
        /// One requested pose change: the target pose, an optional animator state to jump to within
        /// it, and an optional callback run after the change.
        /// </summary>
        private class PoseChange
        {
            public PoseChange(AvatarPose pose) : this(pose, null, null) { }
            public PoseChange(AvatarPose pose, string state) : this(pose, state, null) { }
            public PoseChange(AvatarPose pose, Action handler) : this(pose, null, handler) { }

            public AvatarPose pose;
            public Action handler = null;

            public string state = String.Empty;

            public PoseChange(AvatarPose pose, string state, Action handler)
            {
                this.handler = handler;
                this.pose = pose;
                this.state = state;
            }

            /// <summary>
            /// A null pose turns the whole change into a no-op, including its handler. Enter and
            /// Exit run only when the pose actually differs. The state jump and the handler run
            /// even when the pose stays the same, and the jump targets controller.Pose, which by
            /// then is the new pose.
            /// </summary>
            public void Apply(PlayerAnimationController controller)
            {
                if (pose == null)
                {
                    return;
                }

                if (pose != controller._pose)
                {
                    if (controller._pose != null) controller._pose.Exit(controller._playerAvatar);
                    pose.Enter(controller._playerAvatar);

                    controller._pose = pose;
                    controller._poseFrame = Time.frameCount;
                }

                // A null or empty state skips the jump. Both branches then call the handler.
                if (state != String.Empty && state != null)
                {
                    var poseName = controller.AnimatorPose == null ? "null" : controller.AnimatorPose.Name;

                    controller.Pose.JumpToState(state, controller.PlayerAvatar);
                    InvokeHandler();
                }
                else
                {
                    InvokeHandler();
                }
            }

            public void InvokeHandler()
            {
                if (handler != null) handler();
            }
        }

        /// <summary>
        /// The trigger is always set; the list only drives a warning. Example: two SetTrigger calls
        /// in one Update leave two entries, so the second call logs a warning naming itself.
        /// </summary>
        public void SetTrigger(string trigger)
        {
            _animator.SetTrigger(trigger);
            _frameTriggers.Add(trigger);
            if (_frameTriggers.Count > 1)
            {
                Logger.LogWarning(LoggerModules.AvatarSystem, string.Format("in frame {0}: too many triggers are being shot in the dark: {1})", Time.frameCount, trigger));
            }
        }

        private void LateUpdate()
        {
            _frameTriggers.Clear();
        }

        public void Set(string key, bool value)
        {
            _animator.SetBool(key, value);
        }

        public bool GetBool(string key)
        {
            return _animator.GetBool(key);
        }

        public void Play(string state)
        {
            _animator.Play(state);
        }

        public void CrossFade(string state, float duration)
        {
            _animator.CrossFade(state, duration);
        }

        /// <summary>
        /// Works like Jump but does not check for a missing Animator.
        /// </summary>
        public void UpdateAnimator(float time)
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            _animator.Update(time);
        }

        public float Speed
        {
            get
            {
                return _animator.speed;
            }

            set
            {
                _animator.speed = value;
            }
        }

        public AnimatorUpdateMode UpdateMode
        {
            get
            {
                return _animator.updateMode;
            }
            set
            {
                _animator.updateMode = value;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer = 0)
        {
            return _animator.GetCurrentAnimatorStateInfo(layer);
        }

        public PlayerAvatar PlayerAvatar
        {
            get
            {
                if (_playerAvatar == null)
                {
                    _playerAvatar = GetComponent<PlayerAvatar>();
                }

                return _playerAvatar;
            }
        }

        /// <summary>
        /// Sets the logical pose to MainIdle without calling Enter on it. After the optional
        /// monitor coroutine is started, the animator is advanced five seconds in a single step.
        /// </summary>
        private void Start()
        {
            _animator = GetComponent<Animator>();
            _pose = AvatarPose.MainIdle;

            _playerAvatar = GetComponent<PlayerAvatar>();

            if (monitorAnimationStates)
            {
                StartCoroutine(MonitorState());
            }

            _animator.Update(5f);
        }

        /// <summary>
        /// Without monitorAnimationStates these stay at their defaults, so AnimatorPose is null and
        /// InTransition is false.
        /// </summary>
        public AvatarPose AnimatorPose
        {
            get { return _animatorPose; }
        }

        public AnimatorTransitionInfo AnimatorTransition
        {
            get { return _animatorTransitionInfo; }
        }

        public bool InTransition
        {
            get { return _animatorTransitionInfo.nameHash != s_nullTransitionNameHash; }
        }

        /// <summary>
        /// Runs once per frame for the component's whole life, on layer 0 only. The transition is
        /// stored whenever its name hash changes. The state is compared by fullPathHash; on a
        /// change it is mapped to an AvatarPose and the hooks are called. _animatorPose is updated
        /// only when the mapped pose differs, so two states belonging to one pose count as a single
        /// pose.
        /// </summary>
        private IEnumerator MonitorState()
        {
            while (true)
            {
                AnimatorTransitionInfo currentTransition = _animator.GetAnimatorTransitionInfo(0);
                if (_animatorTransitionInfo.nameHash != currentTransition.nameHash)
                {
                    _animatorTransitionInfo = currentTransition;
                }

                AnimatorStateInfo currentState = _animator.GetCurrentAnimatorStateInfo(0);
                if (currentState.fullPathHash != _animationStateInfo.fullPathHash)
                {
                    OnAnimatorStateChanged(_animationStateInfo, currentState);
                    var currentPose = AvatarPose.Get(currentState);
                    if (currentPose != _animatorPose)
                    {
                        OnAnimationPoseChanged(_animationStateInfo, _animatorPose, currentState, currentPose);
                        _animatorPose = currentPose;
                    }

                    _animationStateInfo = currentState;
                }
                yield return null;
            }
        }

        private void OnAnimationPoseChanged(AnimatorStateInfo oldState, AvatarPose oldPose, AnimatorStateInfo newState, AvatarPose newPose)
        {
            if (oldPose == AvatarPose.Walk)
            {
            }
            else if (newPose == AvatarPose.Walk)
            {
            }
        }

        private void OnAnimatorStateChanged(AnimatorStateInfo oldState, AnimatorStateInfo newState)
        {
            var oldStateName = AvatarPose.Get(oldState);
            var newStateName = AvatarPose.Get(newState);
        }

        /// <summary>
        /// Changes requested while the pose is locked. UnlockPose applies them in first-in,
        /// first-out order.
        /// </summary>
        private Queue<PoseChange> _pendingPoses = new Queue<PoseChange>();

        /// <summary>
        /// Returns false when the change was queued instead of applied. Example: after LockPose,
        /// SetPose(Walk) and then SetPose(MainIdle, handler) both return false and sit in the
        /// queue. UnlockPose then applies Walk, then MainIdle, then runs the handler.
        /// </summary>
        private bool SetPose(PoseChange poseChange)
        {
            if (_poseLocked && _pose != null)
            {
                _pendingPoses.Enqueue(poseChange);
                return false;
            }
            poseChange.Apply(this);
            return true;
        }

        private bool _poseLocked;

        public bool PoseLocked
        {
            get { return _poseLocked; }
        }

        public void LockPose()
        {
            _poseLocked = true;
        }

        public void UnlockPose()
        {
            // Unlocking applies queued changes in order, stopping if a handler locks again.
            _poseLocked = false;
            while (_pendingPoses.Count > 0 && !_poseLocked)
            {
                _pendingPoses.Dequeue().Apply(this);
            }
        }

        /// <summary>
        /// A null pose becomes MainIdle, so changes built here never hit the null-pose no-op in
        /// Apply. This overload also jumps to a named animator state as part of the change.
        /// </summary>
        public bool SetPose(AvatarPose pose, string newState)
        {
            var actualPose = pose == null ? AvatarPose.MainIdle : pose;
            return SetPose(new PoseChange(actualPose, newState));
        }

        /// <summary>
        /// A call that passes only a pose resolves to this overload.
        /// </summary>
        public bool SetPose(AvatarPose pose, Action handler = null)
        {
            var actualPose = pose == null ? AvatarPose.MainIdle : pose;
            return SetPose(new PoseChange(actualPose, handler));
        }

        /// <summary>
        /// Reflects the logical pose set through SetPose, not what the animator is currently
        /// playing.
        /// </summary>
        public bool Walking { get { return _pose == AvatarPose.Walk; } }

        private int _poseFrame = -1;

        public int PoseFrame { get { return _poseFrame; } }

        private AvatarPose _pose = AvatarPose.MainIdle;

        public AvatarPose Pose { get { return _pose; } }

        private IList<AvatarReaction> _reactions = new List<AvatarReaction>();

        /// <summary>
        /// Returns the live list rather than a copy, so it reflects later additions and removals.
        /// </summary>
        public IEnumerable<AvatarReaction> ActiveReactions 
        {
            get { return _reactions; }
        }

        /// <summary>
        /// Only requests cancellation. Reactions leave the list when OnReactionDone is called for
        /// them.
        /// </summary>
        public void CancelReactions()
        {
            foreach (var reaction in _reactions)
            {
                reaction.RequestCancel();
            }
        }

        /// <summary>
        /// Drops the reaction with a warning if the avatar is not cached yet, since that happens in
        /// Start. Drops it silently if the current pose disallows reactions. A reaction that is
        /// already active is never listed twice; Add is called on it again only when it allows
        /// self-override.
        /// </summary>
        public void AddReaction(AvatarReaction reaction)
        {
            if (_playerAvatar == null)
            {
                Logger.LogWarning(LoggerModules.AvatarSystem, string.Format("reaction {0} set on null avatar", reaction.Name));
                return;
            }
            if (!_pose.AllowReactions)
            {
                return;
            }

            if (_reactions.Contains(reaction))
            {
                if (reaction.AllowSelfOverride)
                {
                    reaction.Add(_playerAvatar);
                }
                return;
            }

            _reactions.Add(reaction);
            reaction.Add(_playerAvatar);
        }

        /// <summary>
        /// These are public delegate fields rather than events. They start as no-ops so raising
        /// them needs no null check, and any caller can also replace them outright.
        /// </summary>
        public Action<AvatarReaction> ReactionStarted = reaction => { };
        public void OnReactionStarted(AvatarReaction reaction)
        {
            ReactionStarted(reaction);
        }

        public Action<AvatarReaction> ReactionDone = reaction => { };
        /// <summary>
        /// Removes the reaction from the active list before notifying, so listeners already see it
        /// gone.
        /// </summary>
        public void OnReactionDone(AvatarReaction reaction)
        {
            if (_reactions.Contains(reaction))
            {
                _reactions.Remove(reaction);
            }
            ReactionDone(reaction);
        }
    }

}
