/*
 * Drives the local player's walking and preview reactions on top of the sibling
 * PlayerAnimationController. AddListeners caches that controller and subscribes to its animation
 * events and to the injected outfit, customization and phone signals. RemoveListeners undoes the
 * same subscriptions. StartWalk saves the current pose and switches to Walk, and StopWalk restores
 * the saved pose; when both land in the same frame, the later call is re-posted through the scene
 * dispatcher. Outfit and customization signals become reactions through a target-to-reaction table
 * that OnRegister builds from the serialized previewReactions pairs.
 */
using System.Linq;
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;
using strange.extensions.mediation.impl;
using TabTale.SceneManager;

namespace TabTale.CityGirl.AvatarSystem
{
    [RequireComponent(typeof(PlayerAnimationController))]
    public class LocalPlayerAnimationLogic : GameView
    {
        public string walkingTrigger = "Walk";

        #region Event Dependencies

        [Inject] public ReactToOutfit reactToOutfit { get; set; }
        [Inject] public ReactToCustomization reactToCustomization { get; set; }

        [Inject] public OutfitItemConfigModel outfitItemConfigModel { get; set; }

        [Inject]
        public OpenPhoneSignal openPhoneSignal { get; set; }

        [Inject]
        public PhoneCloseSignal closePhoneSignal { get; set; }

        #endregion

        private PlayerAnimationController _playerAnimationController;

        /// <summary>
        /// This handler is subscribed to AnimationEventReceived, so the current pose's HandleEvent
        /// runs before the controller's own lookup in the PlayerAnimationEvent table.
        /// </summary>
        public virtual void OnAnimationEvent(AnimationEvent animationEvent)
        {
            PlayerAnimationController.Pose.HandleEvent(_playerAnimationController.PlayerAvatar, animationEvent);
        }

        /// <summary>
        /// These hold the frames of the last StartWalk and StopWalk calls, with -1 meaning never.
        /// Comparing the two frames detects a start and a stop in the same frame.
        /// </summary>
        private float _walkStartTime = -1;
        private int _walkStartFrame = -1;
        private int _walksStopFrame = -1;

        /// <summary>
        /// Despite the prefix, this field belongs to each instance. It is filled in Awake and used
        /// only for the warning in StartWalk.
        /// </summary>
        private int s_loggerModule;
        /// <summary>
        /// The pose to return to when walking stops. It is null outside a walk.
        /// </summary>
        private AvatarPose _prewalkState;

        /// <summary>
        /// This accessor fetches the component lazily. StartWalk, StopWalk and the reaction
        /// handlers use the field set in AddListeners directly, so they depend on AddListeners
        /// having run.
        /// </summary>
        private PlayerAnimationController PlayerAnimationController
        {
            get
            {
                if (_playerAnimationController == null)
                {
                    _playerAnimationController = GetComponent<PlayerAnimationController>();
                }
                return _playerAnimationController;
            }
        }

        protected override void Awake()
        {
            s_loggerModule = Logger.RegisterModule("AvatarPosition", 500);
            base.Awake();
        }

        /// <summary>
        /// Whichever of StartWalk and StopWalk comes second within a frame is re-posted instead of
        /// run. Example: StopWalk in frame 40 sets _walksStopFrame to 40. A StartWalk later in
        /// frame 40 sees 40 == 40 and posts itself. If it runs again in a later frame, the frames
        /// differ and it goes ahead.
        /// </summary>
        public void StartWalk()
        {
            // Any running reaction is asked to cancel before walking begins.
            if (_playerAnimationController.ActiveReactions.Count() > 0)
            {
                _playerAnimationController.CancelReactions();
            }

            _walkStartTime = Time.time;
            _walkStartFrame = Time.frameCount;
            if (_walksStopFrame == _walkStartFrame)
            {
                SceneController.Current.Dispatcher.Post(() => { StartWalk(); }, 1);
                return;
            }
            
            // Only the first start of a walk records the pre-walk pose. A repeated start keeps the
            // saved pose, refreshes the start time and leaves the pose as Walk.
            if (!_playerAnimationController.Walking)
            {
                _prewalkState = _playerAnimationController.Pose;
            }
            else
            {
                // Falling back to MainIdle guarantees that StopWalk has a pose to restore.
                if (_prewalkState == null)
                {
                    TabTale.Logger.LogWarning(s_loggerModule, string.Format("avatar {0} already walking from time {1}, but without a pre-state - pre-state will revert to idle", name, _walkStartTime));
                    _prewalkState = AvatarPose.MainIdle;
                }

                _walkStartTime = Time.time;
                return;
            }

            _playerAnimationController.SetPose(AvatarPose.Walk);
        }

        /// <summary>
        /// Uses the same same-frame check as StartWalk. It then restores the saved pose, or
        /// MainIdle if none was saved, and clears the walk state. The controller may queue this
        /// pose change if its pose is locked.
        /// </summary>
        public void StopWalk()
        {
            _walksStopFrame = Time.frameCount;
            if (_walkStartFrame == _walksStopFrame)
            {
                SceneController.Current.Dispatcher.Post(() => { StopWalk(); }, 1);
                return;
            }

            if (_prewalkState == null)
            {
                _prewalkState = AvatarPose.MainIdle;
            }

            _playerAnimationController.SetPose(_prewalkState);
            _prewalkState = null;
            _walkStartTime = -1;
        }

        private void OnPhoneOpen(PhoneModalView.Screens screens)
        {
        }

        private void OnPhoneClose()
        {
        }

        protected override void RemoveListeners()
        {
            _playerAnimationController.AnimationEventReceived -= OnAnimationEvent;

            reactToOutfit.RemoveListener(OnReactToOutfit);
            closePhoneSignal.RemoveListener(OnPhoneClose);
            openPhoneSignal.RemoveListener(OnPhoneOpen);
            reactToCustomization.RemoveListener(OnReactToCustomization);
        }

        /// <summary>
        /// The controller is cached here before subscribing, and RemoveListeners relies on this
        /// same cached field.
        /// </summary>
        protected override void AddListeners()
        {
            _playerAnimationController = GetComponent<PlayerAnimationController>();
            _playerAnimationController.AnimationEventReceived += OnAnimationEvent;

            reactToOutfit.AddListener(OnReactToOutfit);
            openPhoneSignal.AddListener(OnPhoneOpen);
            closePhoneSignal.AddListener(OnPhoneClose);
            reactToCustomization.AddListener(OnReactToCustomization);
        }

        /// <summary>
        /// Any target without an entry gets CheckoutDress, the default passed to the constructor.
        /// </summary>
        private DefaultingDictionary<AvatarTarget, AvatarReaction> _previewReactions = new DefaultingDictionary<AvatarTarget, AvatarReaction>(AvatarReaction.CheckoutDress);

        /// <summary>
        /// Serialized pairs in which First names an AvatarTarget and Second names an
        /// AvatarReaction.
        /// </summary>
        public StringPair[] previewReactions;

        /// <summary>
        /// Rebuilds the table on registration, replacing the one set by the field initializer. With
        /// no pairs set, the table holds only the CheckoutDress default.
        /// </summary>
        protected override void OnRegister()
        {
            base.OnRegister();

            if (previewReactions == null)
            {
                _previewReactions = new DefaultingDictionary<AvatarTarget, AvatarReaction>(AvatarReaction.CheckoutDress);
            }
            else
            {
                _previewReactions =
                    previewReactions.ToDefaultingDictionary(
                        pair => AvatarTarget.Get(pair.First),
                        pair => AvatarReaction.Get(pair.Second),
                        AvatarReaction.CheckoutDress);
            }
        }


        /// <summary>
        /// Passes the outfit target as the AvatarTarget key and hands the matching reaction to the
        /// controller. The controller may still refuse it because of the current pose or a
        /// duplicate. Nothing happens until AddListeners has cached the controller.
        /// </summary>
        private void OnReactToOutfit(OutfitTarget target)
        {
            if (_playerAnimationController != null)
            {
                var reaction = _previewReactions[target];
                _playerAnimationController.AddReaction(reaction);
            }
        }

        private void OnReactToCustomization(CustomizationTarget target)
        {
            if (_playerAnimationController != null)
            {
                var reaction = _previewReactions[target];
                _playerAnimationController.AddReaction(reaction);
            }
        }

    }
}
