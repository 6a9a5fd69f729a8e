/*
 * Points the player at the daily gift box in the HUD. It shows the box and a hand, then listens to
 * opened modals and finishes the step only when the DailyGift/DailyGift_Panel modal opens.
 */
using strange.extensions.context.api;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.CityGirl {
	public class TutorialShowDailyGiftInHudCommand : TutorialStepCommand {
		public TutorialShowDailyGiftInHudCommand () {

		}

		#region Dependencies
		[Inject]
		public ModalOpenedSignal modalOpenedSignal { get; set; }
		#endregion

		public override void DoExecute () {
			base.DoExecute ();
            modalOpenedSignal.AddListener (OnModalOpen);
			Object.FindObjectOfType<DailyGiftHudView> ().ShowBox ();
			ShowHand (TutorialHand.Location.DailyGift);
		}

		protected override void RemoveListeners () {
			base.RemoveListeners ();
            modalOpenedSignal.RemoveListener (OnModalOpen);
		}

		void OnModalOpen (string id) {
			if (id == "DailyGift/DailyGift_Panel") {
				ExecuteFinalStep ();
			}
		}
	}
}
