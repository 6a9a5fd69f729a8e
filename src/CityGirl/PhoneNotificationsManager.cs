/*
 * Plays notification banners one at a time through an Animator and queues any that arrive while
 * one is showing. ShowNotification either starts a banner at once or enqueues it.
 * OnNotificationAnimationDone then starts the next queued banner, or, when the queue is empty,
 * clears the current one and dispatches the done signal. A click forces the Idle state and
 * advances the queue. A null _currentNotif means no banner is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
	public class PhoneNotificationsManager : GameView
	{
        #region Inner Types
     
        #endregion

        #region Injected Properties 

        [Inject]
        public SfxChannel sfxChannel { get; set; }

        [Inject]
        public GlobalSounds globalSounds { get; set; }

        [Inject]
        public NotificaitonAnimationDone animationDoneSignal { get; set; }
        #endregion   

        #region Properties
        /// <summary>
        /// Both events start as no-op delegates, and the received event fires for every
        /// notification, whether queued or not.
        /// </summary>
        public event System.Action<NotifData> OnNotificationReceived = n => {  };
        public event System.Action<NotifData> OnNotificationClick = n => {  };
        #endregion

        #region Private Properties
        #endregion        

        #region Members
        [Header("References:")]
        public Text notificationTextParty;
        [Header("References:")]
        public Text notificaitonTextMission;
        [Header("References:")]
        public Text notificaitonTextFriend;
        public Image notificationIcon; 

        const float DELAY_BETWEEN_NOTIFICATIONS_IN_SECONDS = 2f;

        private Animator _animator;

        private NotifData _currentNotif;

        private Queue<NotifData> _animationQueue;

        /// <summary>
        /// Trigger of the animation in progress, kept so OnEnable can fire it again and a click can
        /// reset it. It is null once the animation finishes or is clicked.
        /// </summary>
        private string _lastAnimationTrigger;
        #endregion


        #region Unity Lifecycle
        protected override void Awake()
		{
			base.Awake();		

            _animator = GetComponent<Animator>();
            _animationQueue = new Queue<NotifData>();
		}

        /// <summary>
        /// Drops pending Invoke calls and the queue on unregister; the current notification is
        /// kept.
        /// </summary>
        protected override void OnUnRegister()
        {
            CancelInvoke();

            _animationQueue.Clear();

            base.OnUnRegister();
        }
        #endregion

        #region Private Methods

        public void ShowNotification(NotifData notif)
        {
            OnNotificationReceived(notif);

            if (_currentNotif == null)
            {
                UpdateNotificationResources(notif);
                PlayNotificationAnimation(notif);
            }
            else
            {
                _animationQueue.Enqueue(notif);
            }
        }

        /// <summary>
        /// Each type writes a different text field, and the two party types share one. The icon
        /// changes only for a non-null sprite; otherwise the previous icon stays.
        /// </summary>
        void UpdateNotificationResources(NotifData notif)
        {
            switch(notif.type)
            {
                case NotifData.Types.Friend:
                    notificaitonTextFriend.text = notif.text;
                    break;
                case NotifData.Types.Mission:
                    notificaitonTextMission.text = notif.text;
                    break;
                case NotifData.Types.PartyReady:
                case NotifData.Types.PartyInvitation:
                    notificationTextParty.text = notif.text;
                    break;
            }

            if (notif.sprite != null)
            {
                notificationIcon.sprite = notif.sprite;
                notificationIcon.CalculateLayoutInputVertical();
            }
        }

        /// <summary>
        /// True when layer 0 is in a state named "Idle".
        /// </summary>
        bool IsOnIdleAnim()
        {
            return _animator.GetCurrentAnimatorStateInfo(0).IsName("Idle");
        }

        /// <summary>
        /// Sets the current notification before firing its trigger, which makes later
        /// ShowNotification calls queue instead.
        /// </summary>
        void PlayNotificationAnimation(NotifData notif)
        {
            _currentNotif = notif;
            _lastAnimationTrigger = notif.anim;
            _animator.SetTrigger(notif.anim);
            PlayNotificationSound ();
        }
        #endregion

        #region MonoBehaviour

        /// <summary>
        /// Fires the stored triggers again when the object is re-enabled, so a banner that was
        /// mid-animation plays again. When both are set, the same trigger name can be fired twice.
        /// </summary>
        void OnEnable()
        {
            if(_lastAnimationTrigger != null)
            {
                _animator.SetTrigger(_lastAnimationTrigger);
            }

            if(_currentNotif != null)
            {
                _animator.SetTrigger(_currentNotif.anim);
            }
        }

        void OnDisable()
        {
        }

        /// <summary>
        /// Each call plays at most one queued notification, and the done signal fires only when the
        /// queue has run dry.
        /// </summary>
        public void OnNotificationAnimationDone()
        {
            _lastAnimationTrigger = null;

            if(_animationQueue.Count > 0)
            {
                var notif = _animationQueue.Dequeue();
                UpdateNotificationResources(notif);
                PlayNotificationAnimation(notif);
            }
            else
            {
                _currentNotif = null;
                animationDoneSignal.Dispatch();
            }
        }

        void PlayNotificationSound()
        {
        }
        #endregion 

        #region Event Handlers

        /// <summary>
        /// Resets the pending trigger so it cannot fire later, then forces Idle. The click event
        /// receives the notification that was current, which is null if none was. The next queued
        /// notification then becomes current with its texts loaded.
        /// </summary>
        public void OnClickNotification()
        {
            if(_lastAnimationTrigger != null)
            {
                _animator.ResetTrigger(_lastAnimationTrigger);
            }

            _lastAnimationTrigger = null;

            _animator.SetTrigger("Idle");

            OnNotificationClick(_currentNotif);

            if(_animationQueue.Count > 0)
            {
                _currentNotif = _animationQueue.Dequeue();
                UpdateNotificationResources(_currentNotif);
            }
            else
            {
                _currentNotif = null;
            }
                
        }
        #endregion
    }

    public class NotifData
    {
        public enum Types
        {
            Friend,
            PartyReady,
            PartyInvitation,
            Mission,
        }

        public Types type;
        public string text;
        public Sprite sprite;
        /// <summary>
        /// Default Animator trigger name; a notification can set another trigger.
        /// </summary>
        public string anim = "ShowNotification";
        public object extraData; // extra data that each notifDto can use.
         
        public NotifData() {}

        public NotifData(Types type, string text, Sprite sprite)
        {
            this.type = type;
            this.text = text;
            this.sprite = sprite;
        }
    }
}
