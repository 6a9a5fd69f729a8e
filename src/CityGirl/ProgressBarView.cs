/*
 * Base HUD bar view that wraps an animated bar for its maximum and fullness and records open
 * state. It drives visibility through Animator show and hide triggers. The object deactivates
 * itself on Awake, so the bar starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class ProgressBarView : HudPropertyView
    {
        protected const string showTrigger = "Show";
        protected const string hideTrigger = "Hide";

        public Animator animator;

        protected UIAnimtedBar _animatedBar;

        protected bool _isOpen;

        public bool IsOpen { get { return _isOpen; } }

        public int Max
        {
            get { return _animatedBar.Max; }
            set { _animatedBar.Max = value; }
        }

        public bool IsFull { get { return _animatedBar.IsFull; } }

        protected override void Awake()
        {
            // The as cast gives null when animValue is not a UIAnimtedBar, and Max, IsFull and
            // subclass listeners would then throw.
            _animatedBar = animValue as UIAnimtedBar;
            gameObject.SetActive(false);

            base.Awake();
        }

        public virtual void Show()
        {
            _isOpen = true;
            gameObject.SetActive(true);
            animator.SetTrigger(showTrigger);
        }

        public virtual void Hide()
        {
            _isOpen = false;
            // Hide only fires the trigger and does not deactivate the object; Show reactivates it
            // anyway.
            animator.SetTrigger(hideTrigger);
        }
    }
}
