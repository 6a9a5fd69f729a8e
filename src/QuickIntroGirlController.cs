/*
 * Intro controller that asks the quick init sequence to continue at each freezable point,
 * throttled by a minimum interval. While waiting for the ack it hides the first active object in
 * objectsToHideDuringFreeze. Afterwards it toggles the element that follows that object and pauses
 * for nextButtonDelay. Button presses only record the highest index pressed.
 */
using System.Collections;
using strange.extensions.injector.api;
using UnityEngine;

namespace TabTale
{
    public class QuickIntroGirlController : BaseIntroGirlController
    {
        [ReadOnly]
        public float lastSignalTime = -1;

        public float minimalSignalIntervals = 2f;

        public float minimalSignalIntervalsOnFirstRun = 5f;

        public TriggerHappy[] objectsToHideDuringFreeze;

        public float nextButtonDelay;

        [ReadOnly]
        public float lastAckTime = -1;

        public float waitForAnimationTimeout = 10f;

        [ReadOnly]
        public int highestButtonPressed = -1;

        private IEnumerator SignalGameInitializer()
        {
            waitingForAck = true;

            TriggerHappy nextButton = null;
            if (objectsToHideDuringFreeze != null)
            {
                // The loop stops one short of the end so i + 1 stays in range. With [A, B, C] and
                // B active, B is hidden and C becomes the next button, and the last entry is never
                // hidden here.
                for (var i = 0; i < objectsToHideDuringFreeze.Length - 1; i++)
                {
                    if (objectsToHideDuringFreeze[i] == null)
                    {
                        Logger.LogWarning(LoggerModules.InitSequence, string.Format("bad values in objects to hide on {0}", name));
                        nextButton = null;
                    }
                    else if (objectsToHideDuringFreeze[i].gameObject.activeSelf)
                    {
                        objectsToHideDuringFreeze[i].gameObject.SetActive(false);
                        yield return null;
                        nextButton = objectsToHideDuringFreeze[i + 1];
                        break;
                    }
                }
            }

            // Waits until the init sequence raises ack for the current phase.
            var ack = _gameInitializer.SignalContinue();
            while (ack.MoveNext())
                yield return ack.Current;

            if (nextButton != null)
            {
                nextButton.OnToggle();
                yield return null;
                yield return new WaitForSeconds(nextButtonDelay);
            }

            waitingForAck = false;
        }

        private float MinimalSignalInterval
        {
            get
            {
                if (_gameInitializer == null)
                    return 0f;
                // Normal sessions wait minimalSignalIntervals (2 s by default), and any other
                // session type waits minimalSignalIntervalsOnFirstRun (5 s).
                return _gameInitializer.SessionType == SessionType.Normal ? minimalSignalIntervals : minimalSignalIntervalsOnFirstRun;
            }
        }

        protected override void OnFreezablePointReached()
        {
            if (_gameInitializer == null)
                return;
            if (waitingForAck)
                return;
            // A value of -1 means no signal has been sent yet. With lastSignalTime 10.0 and a 2 s
            // interval, a point reached at 11.5 is ignored and one at 12.1 goes through.
            if (lastSignalTime != -1)
            {
                var delta = Time.realtimeSinceStartup - lastSignalTime;
                if (delta < MinimalSignalInterval)
                    return;
            }

            lastSignalTime = Time.realtimeSinceStartup;
            StartCoroutine(SignalGameInitializer());
        }

        public override IEnumerator OnButtonPressed(int buttonIndex)
        {
            if (buttonIndex > highestButtonPressed)
                highestButtonPressed = buttonIndex;
            // Yields nothing, so a SequenceButton running this action fires its happy triggers
            // right away.
            yield break;
        }
    }
}
