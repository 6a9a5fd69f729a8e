/*
 * Empty TutorialStepSignal subtype marking the daily-gift-panel-hands tutorial step.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.CityGirl {
	public class TutorialShowDailyGiftPanelHandsSignal : TutorialStepSignal {
        public TutorialShowDailyGiftPanelHandsSignal () {
        }
	}
}
