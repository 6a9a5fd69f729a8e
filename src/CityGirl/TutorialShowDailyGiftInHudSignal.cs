/*
 * Empty TutorialStepSignal subtype marking the daily-gift-in-HUD tutorial step.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.CityGirl {
	public class TutorialShowDailyGiftInHudSignal : TutorialStepSignal {
		public TutorialShowDailyGiftInHudSignal () {
		}
	}
}
