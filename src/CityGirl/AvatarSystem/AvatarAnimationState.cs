/*
 * Describes a named animation state by the Animator triggers and bool flags it applies when it
 * starts and ends. Subclasses fill the four protected collections. ActivateEntry and ActivateExit
 * then apply one side to a given Animator, firing every trigger before setting every flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
    public class AvatarAnimationState
    {
        private string _name;

        protected IList<string> _entryTriggers = new List<string>();
        protected IList<string> _exitTriggers = new List<string>();
        protected IDictionary<string, bool> _entryFlags = new Dictionary<string, bool>();
        protected IDictionary<string, bool> _exitFlags = new Dictionary<string, bool>();

        protected AvatarAnimationState(string name)
        {
            _name = name;
        }

        public string Name { get { return _name; } }

        /// <summary>
        /// Does nothing by default; subclasses override it to react to animation events.
        /// </summary>
        public virtual void HandleEvent(PlayerAvatar playerAvatar, AnimationEvent animationEvent)
        { }

        protected void ActivateEntry(Animator animator)
        {
            foreach (var triggerName in _entryTriggers)
            {
                animator.SetTrigger(triggerName);
            }
            foreach (var pair in _entryFlags)
            {
                animator.SetBool(pair.Key, pair.Value);
            }
        }

        protected void ActivateExit(Animator animator)
        {
            foreach (var triggerName in _exitTriggers)
            {
                animator.SetTrigger(triggerName);
            }
            foreach (var pair in _exitFlags)
            {
                animator.SetBool(pair.Key, pair.Value);
            }
        }
    }
}
