/*
 * Button handler in the intro sequence. A click fires the immediate triggers, asks the intro
 * controller for the action tied to this button's index, runs that action as a coroutine and then
 * fires the happy triggers. While the action runs, further clicks are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    [RequireComponent(typeof (Button))]
    public class SequenceButton : MonoBehaviour
    {
        public TriggerHappy[] happyTriggers;
        public TriggerHappy[] immediateTriggers;
        private BaseIntroGirlController _controller;
        [ReadOnly]
        public bool waitActive;

        public int buttonIndex;

        public GameObject introGirl;

        public void OnClick()
        {
            // waitActive is only ever set to true in this class, so after one click that reaches
            // the controller the button ignores later clicks.
            if (waitActive)
                return;

            DebugLoadingView.SetText("Button click");
			Trigger (immediateTriggers);
            // Without a controller only the immediate triggers fire, and the action and happy
            // triggers are skipped.
            if (_controller == null)
            {
                Logger.LogWarning(LoggerModules.InitSequence, string.Format("sequence button on {0} has no IntroGirl assigned", name));
                return;
            }
            var action = _controller.OnButtonPressed(buttonIndex);
            StartCoroutine(WaitAndTrigger(action));
            // This notifies the first BaseIntroGirlController found in the scene, which need not
            // be the one on introGirl.
            FindObjectOfType<BaseIntroGirlController>().ButtonClicked();
        }

        private void Start()
        {
            if (introGirl != null)
            {
                var component = introGirl.GetComponent(typeof(BaseIntroGirlController)) as BaseIntroGirlController;
                if (component != null)
                {
                    _controller = introGirl.GetComponent(typeof(BaseIntroGirlController)) as BaseIntroGirlController;
                }
               
            }
        }

        IEnumerator WaitAndTrigger(IEnumerator action)
        {
            waitActive = true;
            while (action.MoveNext())
                yield return action.Current;
            Trigger(happyTriggers);
        }

        private void Trigger(IEnumerable<TriggerHappy> triggers)
        {
            if (triggers == null)
                return;
            // Null arrays and null entries are both skipped.
            foreach (var trigger in triggers.Where(t => t != null))
                trigger.OnToggle();
        }
    }
}
