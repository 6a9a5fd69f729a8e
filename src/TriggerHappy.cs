/*
 * Fires a list of animator triggers, each after its own delay, whenever the component becomes
 * active. OnToggle flips triggerActive and starts the timers on the off-to-on edge. A trigger
 * whose delay ends while the component is inactive is dropped, so toggling off cancels pending
 * triggers.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TabTale
{
    public class TriggerHappy : MonoBehaviour
    {
        [Serializable]
        public class TimedTrigger
        {
            public string triggerName;
            public float delay;
        }

        public bool triggerActive;

        public Animator animator;

        public TimedTrigger[] triggers;

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        private void OnDestroy()
        {
        }

        private IEnumerator StartTrigger(float delay, string triggerName)
        {
            if (animator == null)
            {
                Logger.LogWarning(LoggerModules.InitSequence, string.Format("TriggerHappy {0} starting trigger {1} without an animator", name, triggerName));
                yield break;
            }

            yield return new WaitForSeconds(delay);

            // Rechecked after the delay, so toggling off during the wait stops this trigger from
            // firing.
            if (!triggerActive)
                yield break;

            DebugLoadingView.SetText(triggerName);
            animator.SetTrigger(triggerName);
        }

        private void Start()
        {
            if (animator == null)
            {
                Logger.LogWarning(LoggerModules.InitSequence, string.Format("TriggerHappy {0} starting without an animator - how sad", name));
                return;
            }

            // Components set active in the inspector start their timers here, once the animator is
            // known.
            if (triggerActive)
                Activate();
        }

        private void Awake()
        {
            if (animator == null)
            {
                // Falls back to an Animator on the same GameObject when none is assigned.
                animator = GetComponent<Animator>();
            }
        }

        public void OnToggle()
        {
            triggerActive = !triggerActive;
            if (triggerActive)
                Activate();
        }

        private void Activate()
        {
            if (triggers == null)
                return;
            foreach (var trigger in triggers)
                StartCoroutine(StartTrigger(trigger.delay, trigger.triggerName));
        }
    }
}
