/*
 * Plays an avatar reaction by firing an animator trigger and waiting for its matching done event.
 * GetAction hands out a nested action whose Run coroutine calls Started, sets the trigger, and
 * then waits for the first of three things: the animation reports the done event, a cancel request
 * arrives, or ReactionEndTimeout seconds pass. It then calls Done. If the animation finishes or
 * the wait times out, the current pose is entered again so the avatar leaves the triggered
 * animation; a cancel skips that step.
 */
namespace TabTale.CityGirl.AvatarSystem
{
    using System.Collections;
    using UnityEngine;

    public class AvatarTriggerReaction : AvatarReaction
    {
        /// <summary>
        /// Seconds, measured with Time.time, that Run waits for the done event before it stops
        /// waiting and enters the pose itself. Every trigger reaction shares this value.
        /// </summary>
        public static float ReactionEndTimeout = 5;
        
        private string _triggerName;
        private string _doneEventName;
        
        public AvatarTriggerReaction(string name, string triggerName)
            : base(name)
        {
            _triggerName = triggerName;
            // The animation event whose string parameter ends the wait. For a trigger named Wave
            // it is Wave_Done.
            _doneEventName = _triggerName + "_Done";
        }
        
        /// <summary>
        /// Uses the reaction name as the trigger name as well.
        /// </summary>
        public AvatarTriggerReaction(string name)
            : this(name, name)
        {
        }

        #region implementation of AvatarReaction

        protected override IEnumerableAction GetAction(PlayerAvatar playerAvatar)
        {
            return new ActivateTriggerAction(playerAvatar, this);
        }

        private class ActivateTriggerAction : NoAction
        {

            public ActivateTriggerAction(PlayerAvatar playerAvatar, AvatarTriggerReaction reaction)
                : base(playerAvatar, reaction)
            {
                _reaction = reaction;
                _reaction.CancelRequested += OnCancelRequested;
            }

            #region implementation of IEnumerableAction

            public override string Name
            {
                get { return string.Format("Reaction:{0}",_reaction.Name); }
            }

            #endregion

            private void OnCancelRequested()
            {
                _cancel = true;
            }

            private void OnAnimationEvent(AnimationEvent animationEvent)
            {
                // Every animation event from the controller comes through this handler, so events
                // whose string differs from the done name are ignored.
                if (animationEvent.stringParameter == _reaction._doneEventName)
                {
                    _animationDone = true;
                    _playerAvatar.AnimationController.Pose.Enter(_playerAvatar);
                }
            }

            public override IEnumerator Run()
            {
                _reaction.Started(_playerAvatar);
                _playerAvatar.AnimationController.AnimationEventReceived += OnAnimationEvent;
                for (int i = 0; i < _delay; ++i)
                {
                    yield return null;
                }
                _playerAvatar.AnimationController.SetTrigger(_reaction._triggerName);
                //sometimes animation events are not received so
                //Wait for the animation to play
                float startTime = Time.time;
                // The loop exits on whichever condition comes first; OnAnimationEvent and
                // OnCancelRequested set the flags between frames.
                while(!_cancel && !_animationDone && Time.time - startTime <= ReactionEndTimeout)
                {
                    yield return null;
                }
                if (!_animationDone && !_cancel)
                {
                    _playerAvatar.AnimationController.Pose.Enter(_playerAvatar);
                }
                // The handler is removed before Done so that later animation events can no longer
                // set this action's flag.
                _playerAvatar.AnimationController.AnimationEventReceived -= OnAnimationEvent;
                _reaction.Done(_playerAvatar);
            }

            private AvatarTriggerReaction _reaction;
            private bool _animationDone;
            private int _delay;
            private bool _cancel = false;
        }
        #endregion
    }
}
