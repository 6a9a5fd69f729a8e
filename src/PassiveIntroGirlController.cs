using System.Collections;
using UnityEngine;

namespace TabTale
{
	/// <summary>
	/// This script triggers the opening animation, asynchronously. this is a peculiar mode of the init sequence, because this controller
	/// is not re-in-acting with the viewed animation. 
	/// Other key differences are - the IGInit does not wait for us to "ack", since there might be spaces between the signals.
	/// each animation signal will be awaited for. this also means that if blinkers are present in the animation (like in the normal 
	/// init sequence, they will be eliminated, instead we trigger a couple of switch animations, that may come on to their acks.
	/// this is usefull for implementing the tiplist on the bubble once the timer is lapsed, and to clean up the canvas in the bg
	/// 
	/// </summary>
	[RequireComponent(typeof(Animator))]
	public class PassiveIntroGirlController : BaseIntroGirlController
	{
		public TriggerHappy[] animationActions;
		[ReadOnly] public int lastAck = -1;

		protected override void OnFreezablePointReached()
		{
            DebugLoadingView.SetText("OnFreezablePointReached");
            if (_gameInitializer == null)
			{
				return;
			}

			// Ignores freezable points reached while a signal is still pending, so at most one
			// SignalContinue runs from here at a time.
			if (waitingForAck)
			{
                return;
			}
			StartCoroutine(SignalGameInitializer());
		}

		private IEnumerator SignalGameInitializer()
		{
			waitingForAck = true;

			IEnumerator ack = _gameInitializer.SignalContinue();
			while (ack.MoveNext())
			{
				yield return ack.Current;
			}
			// Counts completed acknowledgements; starting from -1, the first ack selects action 0.
			++lastAck;

			if (animationActions != null && animationActions.Length > 0)
			{
				// Actions repeat cyclically: with three actions, acks 0, 1, 2, 3 toggle actions 0,
				// 1, 2, 0.
				int animationIndex = lastAck % animationActions.Length;
				if (animationActions[animationIndex] != null)
				{
					DebugLoadingView.SetText(name + " activating animation " + animationIndex);

					animationActions[animationIndex].OnToggle();
				}
			}

			waitingForAck = false;

		}
	}
}
