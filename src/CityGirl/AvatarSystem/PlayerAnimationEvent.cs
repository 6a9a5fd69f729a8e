/*
 * Keeps a table of named animation-event handlers keyed by event name. Unity animation events are
 * looked up by their string parameter, and the matching object's virtual Handle runs. The base
 * Handle does nothing, so subclasses such as BasePoseEvent supply the behavior.
 */
using TabTale;

namespace TabTale.CityGirl.AvatarSystem
{
    public class PlayerAnimationEvent
    {
        public static readonly PlayerAnimationEvent BasePoseReached;

        private string _id;
        private string _eventName;

        protected PlayerAnimationEvent(string id, string eventName)
        {
            _id = id;
            _eventName = eventName;
        }

        static PlayerAnimationEvent s_nullEvent;
        static DefaultingDictionary<string, PlayerAnimationEvent> s_eventNameToEvent;

        /// <summary>
        /// The null event and the table must exist before any Add. The table is given the null
        /// event as its default, and the null event is also stored under "Null".
        /// </summary>
        static PlayerAnimationEvent()
        {
            s_nullEvent = new PlayerAnimationEvent("Null", "Null");
            s_eventNameToEvent = new DefaultingDictionary<string, PlayerAnimationEvent>(s_nullEvent);
            Add(s_nullEvent);

            BasePoseReached = Add(new BasePoseEvent("BasePose", "BasePose_Reached"));
        }

        protected virtual void Handle(PlayerAvatar playerAvatar, UnityEngine.AnimationEvent animationEvent) { }

        /// <summary>
        /// Example: a string parameter of "BasePose_Reached" selects BasePoseReached and runs
        /// BasePoseEvent.Handle. Only EventName serves as the key; Id plays no part in the lookup.
        /// </summary>
        public static void HandleEvent(PlayerAvatar playerEvent, UnityEngine.AnimationEvent animationEvent)
        {
            s_eventNameToEvent[animationEvent.stringParameter].Handle(playerEvent, animationEvent);
        }

        private static PlayerAnimationEvent Add(PlayerAnimationEvent playerAnimationEvent)
        {
            s_eventNameToEvent[playerAnimationEvent.EventName] = playerAnimationEvent;
            return playerAnimationEvent;
        }

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public string EventName
        {
            get
            {
                return _eventName;
            }
        }
    }
}
