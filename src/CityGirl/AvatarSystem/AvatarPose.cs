/*
 * Defines the fixed set of avatar poses. Each pose is a named animation state with a list of
 * Animator state names plus entry and exit triggers or flags. The static constructor builds four
 * poses and registers them by name in a defaulting dictionary, with MainIdle as the default.
 * Callers look a pose up by enum index or by the Animator's current state. They then Enter or Exit
 * it, which fires its triggers and raises Started or Ended, or play or cross-fade to one of its
 * state names. The Walk and Texting subclasses bring their own states, triggers or flags and
 * disallow reactions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl.AvatarSystem
{
    public class AvatarPose : AvatarAnimationState
    {
        public static readonly AvatarPose MainIdle;
        public static readonly AvatarPose Party;
        public static readonly AvatarPose Walk;
        public static readonly AvatarPose Texting;

        public static string WalkFlag = "Walk";

        public enum Index
        {
            MainIdle,
            PartyIdle,
            Walk,
            Texting
        }
        
        /// <summary>
        /// Starting with empty handlers lets Enter and Exit raise these events without a null
        /// check.
        /// </summary>
        public event Action<AvatarPose> Started = p => { };
        public event Action<AvatarPose> Ended = p => { };

        Index _index;
        /// <summary>
        /// Stays null when a pose is built without states; the random and name lookups treat null
        /// or empty as having no state.
        /// </summary>
        protected string[] _states = null;
        /// <summary>
        /// Passed to WalkPose, whose constructor then replaces _states with its own walk states.
        /// </summary>
        private static IList<string> s_emptyStates = new List<string>();
        static AvatarPose s_default;
        /// <summary>
        /// Name-to-pose registry, constructed with the MainIdle pose as its default.
        /// </summary>
        private static DefaultingDictionary<string, AvatarPose> s_nameToState;

        /// <summary>
        /// Passes a null trigger, so a pose built this way adds no entry trigger.
        /// </summary>
        AvatarPose(string name, Index index, IEnumerable<string> states) : this(name, null, index, states)
        {}

        AvatarPose(string name, string triggerName, Index index, IEnumerable<string> states) : base(name) {
            _index = index;
            if (states != null)
            {
                _states = states.ToArray();
            }
            if (triggerName != null) _entryTriggers.Add(triggerName);
        }

        AvatarPose(string name, string triggerName, Index index) : this(name, triggerName, index, null) { }
        /// <summary>
        /// Uses the name as the entry trigger; for example, a pose named X enters with trigger X.
        /// </summary>
        AvatarPose(string name, Index index) : this(name, name, index) { }

		/// <summary>
		/// This overload never assigns _index, so it keeps the enum's default value, MainIdle, the
		/// first member.
		/// </summary>
		AvatarPose(string name, string triggerEnter, string triggerExit, IEnumerable<string> states) : base(name)
		{
            _entryTriggers.Add(triggerEnter);
            _exitTriggers.Add(triggerExit);
            if (states != null)
            {
                _states = states.ToArray();
            }
        }

        /// <summary>
        /// s_default must exist before the dictionary because the dictionary's constructor takes
        /// it, and the dictionary must exist before any Add call.
        /// </summary>
        static AvatarPose()
        {
            s_default = new AvatarPose("MainIdle", "MainIdle", Index.MainIdle, new [] {
                "Avatar_MainIdle01",
                "Avatar_MainIdle02",
                "Avatar_MainIdle03",
                "Avatar_MainIdle04",
                "Avatar_MainIdle05",
                "Avatar_MainIdle06"
            });

            s_nameToState = new DefaultingDictionary<string, AvatarPose>(s_default);
            MainIdle = Add(s_default);

            Party = Add(new AvatarPose(
                "Party", "PartyIdle", Index.PartyIdle, new []{ 
                    "Avatar_PartyIdle01",
                    "Avatar_PartyIdle02",
                    "Avatar_PartyIdle03",
                    "Avatar_PartyIdle04",
                    "Avatar_PartyIdle05",
                    "Avatar_PartyIdle06"
                }));
            
            // WalkPose overwrites the empty list with its two walk states.
            Walk = Add(new WalkPose("Walk", Index.Walk, s_emptyStates));

            // Registered under the name "TextingPose", not "Texting".
            Texting = Add(new TextingPose());
        }

        public string[] States { get { return _states; } }

        public virtual bool AllowReactions
        {
            get { return true; }
        }
        
        /// <summary>
        /// Returns an empty string when the pose has no states.
        /// </summary>
        public string GetRandomStateName()
        {
            var index = GetRandomState();
            if (index == -1)
            {
                return string.Empty;
            }
            return GetStateName(index);
        }

        public int GetRandomState()
        {
            if (_states == null) return -1;
            if (_states.Length < 1) return -1;
            // The int overload of Range excludes its maximum, so with six states the result is 0
            // to 5.
            var randomState = UnityEngine.Random.Range(0, _states.Length);
            return randomState;
        }
        
        public void JumpToRandomState(PlayerAvatar playerAvatar)
        {
            // Needs at least one state; with none, GetRandomState's -1 goes straight to the array
            // index in JumpToState.
            JumpToState(GetRandomState(), playerAvatar);
        }

        public void JumpToState(int index, PlayerAvatar playerAvatar)
        {
            // Indexes the array directly, so the index must be between 0 and States.Length - 1;
            // GetStateName is the bounds-checked lookup.
            JumpToState(_states[index], playerAvatar);
        }

        public void CrossfadeToRandomState(PlayerAvatar playerAvatar, float duration = 3.0f)
        {
			if (playerAvatar == null) {
				Logger.LogError (LoggerModules.AvatarSystem, string.Format ("pose state {0} set to a controller with null player avatar!", Name));
				return;
			}
			if (playerAvatar.AnimationController == null) {
				Logger.LogError (LoggerModules.AvatarSystem, string.Format ("pose state {0} set to a player avatar with null animation controller!", Name));
				return;
			}
            // A pose without states passes an empty state name to CrossFade.
            var state = GetRandomStateName();
            playerAvatar.AnimationController.CrossFade(state, duration);
        }

        public void CrossfadeToState(string state, PlayerAvatar playerAvatar, float duration)
        {
			if (playerAvatar == null) {
				Logger.LogError (LoggerModules.AvatarSystem, string.Format ("pose state {0} set to a controller with null player avatar!", Name));
				return;
			}
			if (playerAvatar.AnimationController == null) {
				Logger.LogError (LoggerModules.AvatarSystem, string.Format ("pose state {0} set to a player avatar with null animation controller!", Name));
				return;
			}
            playerAvatar.AnimationController.CrossFade(state, duration);
        }

        public void JumpToState(string state, PlayerAvatar playerAvatar)
		{
			if (playerAvatar == null) {
				Logger.LogError (LoggerModules.AvatarSystem, string.Format ("pose state {0} set to a controller with null player avatar!", Name));
				return;
			}
			if (playerAvatar.AnimationController == null) {
				Logger.LogError (LoggerModules.AvatarSystem, string.Format ("pose state {0} set to a player avatar with null animation controller!", Name));
				return;
			}
            playerAvatar.AnimationController.Play(state);
        }

        /// <summary>
        /// Applies the entry triggers and flags to the doll's Animator before raising Started. It
        /// returns the pose itself so the caller can keep it as the current pose.
        /// </summary>
        public virtual AvatarPose Enter(PlayerAvatar playerAvatar)
        {
            ActivateEntry(playerAvatar.Doll.Animator);
            Started(this);
            return this;
        }

        public virtual AvatarPose Exit(PlayerAvatar playerAvatar)
        {
            ActivateExit(playerAvatar.Doll.Animator);
            Ended(this);
            return this;
        }
            
        public string GetStateName(int index)
        {
            if (_states == null) return string.Empty;
            if (index < 0 || index >= _states.Length)
            {
                return string.Empty;
            }
            return _states[index];
        }

        /// <summary>
        /// Scans the registered poses one by one. If no pose matches the index, it logs a warning
        /// and falls back to MainIdle.
        /// </summary>
        public static AvatarPose Get(Index index)
        {
            AvatarPose match = s_nameToState.Values.FirstOrDefault((s) => s._index == index);
            if (match == null)
            {
                string message = string.Format("unable to find PoseState for enum value {0} - returning the default value of {1}", index, s_default.Name);
                Logger.LogWarning(LoggerModules.AvatarSystem, message);
                return s_default;
            }
            return match;
        }

        /// <summary>
        /// Registering a pose with a name already in the registry replaces the earlier pose.
        /// </summary>
        static AvatarPose Add(AvatarPose state)
        {
            s_nameToState[state.Name] = state;
            return state;
        }

        public static AvatarPose Get(AnimatorStateInfo stateInfo)
        {
            // Returns a registered pose with a state name that matches the Animator state, or null
            // if none matches. Every pose's _states must be non-null here.
            return s_nameToState.Values.FirstOrDefault(p => p._states.FirstOrDefault(s => stateInfo.IsName(s)) != null);
        }
        
        /// <summary>
        /// Walking pose: it enters with WalkTrigger and the Walk flag set true, and clears that
        /// flag on exit.
        /// </summary>
        private class WalkPose : AvatarPose
        {
            public WalkPose(string name, Index index, IEnumerable<string> states) : base(name, index, states) 
            {
                _states = new string[] { "Avatar_Walk01", "Avatar_Walk02" };
                _entryTriggers.Add("WalkTrigger");
                _entryFlags.Add(WalkFlag, true);
                _exitFlags.Add(WalkFlag, false);
            }

            public override bool AllowReactions
            {
                get { return false; }
            }
        }
        
        /// <summary>
        /// Phone pose that opens with OpenPhone and closes with ClosePhone; its four states run
        /// from phone start to phone end.
        /// </summary>
        private class TextingPose : AvatarPose
        {
            public TextingPose() : base("TextingPose", Index.Texting, new string[]{
                "Avatar_PhoneStart",
                "Avatar_PhoneIdle01",
                "Avatar_PhoneIdle02",
                "Avatar_PhoneEnd"
            }) {
                _entryTriggers.Add("OpenPhone");
                _exitTriggers.Add("ClosePhone");
            }

            public override bool AllowReactions
            {
                get { return false; }
            }

            public override AvatarPose Enter(PlayerAvatar playerAvatar)
            {
                base.Enter(playerAvatar);
                return this;
            }

            public override AvatarPose Exit(PlayerAvatar playerAvatar)
            {
                base.Exit(playerAvatar);
                return this;
            }
        }
    }
}
