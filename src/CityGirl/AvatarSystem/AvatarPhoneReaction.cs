/*
 * Runs a phone reaction as a coroutine. It waits a couple of frames, fires the open-phone trigger,
 * then yields each frame until a phone-close signal arrives. Then it sets the close flag, restores
 * the pose captured before opening, unsubscribes and reports the reaction done. The signal
 * listener and the coroutine loop share the _phoneOpen field: the listener clears it and the loop
 * reads it.
 */
using System.Collections;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem {

    public class AvatarPhoneReaction : AvatarReaction {

        string _startTriggerName = "OpenPhone";
        string _endFlagName = "ClosePhone";
        string _doneEventName = "PhoneEnd_Done";

        public AvatarPhoneReaction(string name) : base(name) {

        }

        protected override IEnumerableAction GetAction(PlayerAvatar playerAvatar)
        {
            return new PhoneLoopAction(playerAvatar, this);
        }

        class PhoneLoopAction : NoAction
        {
            AvatarPhoneReaction _reaction;
            bool _phoneOpen = true;
            /// <summary>
            /// Number of frames to yield before firing the start trigger.
            /// </summary>
            int _delay = 2;

            public PhoneLoopAction(PlayerAvatar playerAvatar, AvatarPhoneReaction reaction) : base(playerAvatar, reaction) {
                _reaction = reaction;
            }

            void OnPhoneClose()
            {
                _phoneOpen = false;
            }

            public override IEnumerator Run()
            {
                var root = GameApplication.Instance.ModuleContainer.Get<StrangeRoot>();
                var gameContext = root.GameContext;
                PhoneCloseCompleteSignal phoneCloseSignal = gameContext.injectionBinder.GetInstance<PhoneCloseCompleteSignal>();
                phoneCloseSignal.AddListener(OnPhoneClose);
                // Captured before the phone animation starts so it can be restored once the phone
                // closes.
                var poseState = _playerAvatar.AnimationController.Pose;
                // let 'OpenPhone' trigger to pass
                for (int i = 0; i < _delay; i++) yield return null;
                _playerAvatar.AnimationController.SetTrigger(_reaction._startTriggerName);
                // If the close signal never arrives, this loop keeps yielding and Done is never
                // reached.
                while (_phoneOpen) {
                    yield return null;
                }
                // closing flag turned on from phone end state
                _playerAvatar.AnimationController.Set(_reaction._endFlagName, true);
                _playerAvatar.AnimationController.SetPose(poseState);
                // Removing the listener stops later close signals from calling into this finished
                // action.
                phoneCloseSignal.RemoveListener(OnPhoneClose);
                _reaction.Done(_playerAvatar);
            }

            public override string Name { get { return "PhoneReaction"; } }
        }

    }
}
