/*
 * Defines named avatar reactions as a fixed set of static instances, registered in a name-keyed
 * lookup whose default is the "Nothing" reaction. Callers find a reaction with Get, then start it
 * for an avatar with Add(PlayerAvatar). That runs the enumerator from GetAction on the
 * application's coroutine factory. The base GetAction returns NoAction, which steps once and then
 * reports completion to the avatar's animation controller through Done. Subclasses can override
 * GetAction and use Started and Done to notify the controller.
 */
using System;
using System.Collections;
using UnityEngine;

    
namespace TabTale.CityGirl.AvatarSystem
{
    public class AvatarReaction : AvatarAnimationState
    {
        public static readonly AvatarReaction CheckoutDress;
        public static readonly AvatarReaction CheckoutBracelet;
        public static readonly AvatarReaction CheckoutHair;
        public static readonly AvatarReaction CheckoutEarings;
        public static readonly AvatarReaction CheckoutNails;
        public static readonly AvatarReaction CheckoutShoes;
        public static readonly AvatarReaction CheckoutLips;
        public static readonly AvatarReaction CheckoutEyeshade;

        public static readonly AvatarReaction OpenPhone;

        public static readonly AvatarReaction Default;

        /// <summary>
        /// The static constructor fills this registry, keyed by each reaction's Name, and builds it
        /// with s_default as its default value.
        /// </summary>
        private static DefaultingDictionary<String, AvatarReaction> s_nameToAction;
        private static AvatarReaction s_default;

        /// <summary>
        /// Starts as an empty delegate so RequestCancel can invoke it even when nothing has
        /// subscribed.
        /// </summary>
        private Action m_onCancelRequested = () => { };

        protected AvatarReaction(String name)
            : base(name)
        {
        }

        static AvatarReaction()
        {
            // The default and the dictionary must exist before any Add call below. Add writes
            // straight into s_nameToAction, so reordering these lines would throw
            // NullReferenceException.
            s_default = new AvatarReaction("Nothing");
            s_nameToAction = new DefaultingDictionary<string, AvatarReaction>(s_default);
            Default = Add(s_default);
            
            // Each trigger reaction takes a name, which becomes its Get key, and a second string
            // that is passed to AvatarTriggerReaction.
            CheckoutShoes =
                Add(new AvatarTriggerReaction("CheckoutShoes", "ReactionShoes"));
            CheckoutBracelet =
                Add(new AvatarTriggerReaction("CheckoutBracelet", "ReactionWrist"));
            CheckoutHair =
                Add(new AvatarTriggerReaction("CheckoutHair", "ReactionHair"));
            CheckoutShoes =
                Add(new AvatarTriggerReaction("CheckoutShoes", "ReactionShoes"));
            CheckoutDress =
                Add(new AvatarTriggerReaction("CheckoutDress", "ReactionBody"));
            CheckoutNails =
                Add(new AvatarTriggerReaction("CheckoutNails", "ReactionNails"));
            CheckoutLips =
                Add(new AvatarTriggerReaction("CheckoutLips", "ReactionEarings"));
            CheckoutEarings =
                Add(new AvatarTriggerReaction("CheckoutEarings", "ReactionEarings"));
            CheckoutEyeshade =
                Add(new AvatarTriggerReaction("CheckoutEyeshade", "ReactionEarings"));
            OpenPhone =
                Add(new AvatarPhoneReaction("OpenPhone"));
        }

        /// <summary>
        /// Looks the name up in s_nameToAction. For example, Get("OpenPhone") returns the OpenPhone
        /// instance registered below.
        /// </summary>
        public static AvatarReaction Get(string name)
        {
            return s_nameToAction[name];
        }

        public event Action CancelRequested
        {
            // Locking on the instance keeps concurrent subscribe and unsubscribe calls from losing
            // a handler, because += and -= replace the delegate in several steps.
            add { lock (this) { this.m_onCancelRequested += value; } }
            remove { lock (this) { this.m_onCancelRequested -= value; } }
        }

        public bool AllowSelfOverride
        {
            get { return true; }
        }

        /// <summary>
        /// Runs every subscribed handler synchronously on the calling thread. With no subscribers,
        /// only the empty initial delegate runs.
        /// </summary>
        public void RequestCancel()
        {
            m_onCancelRequested();
        }

        protected virtual IEnumerableAction GetAction(PlayerAvatar playerAvatar)
        {
            return new NoAction(playerAvatar,this);
        }
        
        /// <summary>
        /// The reaction is not run inline. The coroutine factory drives the enumerator, so for
        /// NoAction the Done notification comes after this call returns.
        /// </summary>
        public void Add(PlayerAvatar playerAvatar)
        {
            GameApplication.Instance.CoroutineFactory.StartCoroutine(GetAction(playerAvatar));
        }

        protected void Done(PlayerAvatar playerAvatar)
        {
            playerAvatar.AnimationController.OnReactionDone(this);
        }

        protected void Started(PlayerAvatar playerAvatar)
        {
            playerAvatar.AnimationController.OnReactionStarted(this);
        }

        /// <summary>
        /// Returns its argument so the static constructor can register a reaction and assign its
        /// field in one expression.
        /// </summary>
        private static AvatarReaction Add(AvatarReaction avatarAction)
        {
            s_nameToAction[avatarAction.Name] = avatarAction;
            return avatarAction;
        }

        protected class NoAction : IEnumerableAction<object>, IEnumerableAction
        {
            protected PlayerAvatar _playerAvatar;
            protected AvatarReaction m_avatarAction;
            private Action<object> m_onResultSet = (object result) => {};

            public NoAction(PlayerAvatar playerAvatar, AvatarReaction reaction)
            {
                _playerAvatar = playerAvatar;
                m_avatarAction = reaction;
            }

            public event Action<object> ResultSet
            {
                add { lock (this) { m_onResultSet += value; } }
                remove { lock (this) { m_onResultSet -= value; } }
            }


            /// <summary>
            /// Adds handler to ResultSet and returns the same enumerator that the parameterless Run
            /// produces.
            /// </summary>
            public IEnumerator Run(Action<object> handler)
            {
                m_onResultSet += handler;

                return Run();
            }

            /// <summary>
            /// Yields once, so Done runs on the enumerator's second step rather than at the moment
            /// Add starts it.
            /// </summary>
            public virtual IEnumerator Run()
            {
                yield return null;

                m_avatarAction.Done(_playerAvatar);
            }

            /// <summary>
            /// Reports zero progress for every iteration.
            /// </summary>
            public float EstimateProgress(int iteration)
            {
                return 0f;
            }

            public virtual string Name
            {
                get { return "NoReaction"; }
            }
        }
    }
}
