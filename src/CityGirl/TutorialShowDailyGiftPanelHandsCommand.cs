/*
 * Guides the player to open a box inside the daily gift panel. If the panel modal is not open it
 * is requested, and the box hands appear once ModalOpenedSignal reports it. Otherwise the hands
 * show at once. Opening a box hides those hands and finishes the step.
 */
using UnityEngine;

namespace TabTale.CityGirl {
	public class TutorialShowDailyGiftPanelHandsCommand : TutorialStepCommand {

		public TutorialShowDailyGiftPanelHandsCommand () {

		}

		#region Dependencies
		[Inject]
		public OpenDailyGiftBoxSignal openDailyGiftBoxSignal { get; set;}
		[Inject]
		public IModalityManager IModalityManager { get; set; }
		[Inject]
		public OpenDailyGiftPanelSignal openDailyGiftPanelSignal { get; set; }
		[Inject]
		public ModalOpenedSignal modalOpenedSignal { get; set; }
		#endregion
		public override void DoExecute () {
			base.DoExecute ();
			openDailyGiftBoxSignal.AddListener(OnDailyGiftOpens);
			if (IModalityManager.GetById ("DailyGift/DailyGift_Panel") == null) {
				openDailyGiftPanelSignal.Dispatch ();
				modalOpenedSignal.AddListener (OnModalOpen);	
			} else {
				ShowAllHands ();
			}
		}

		void ShowAllHands () {
			_handManager.ShowAllHandsOfType (TutorialHand.Location.DailyGiftBox);
		}

		void OnModalOpen (string id) {
			if (id == "DailyGift/DailyGift_Panel") {
				ShowAllHands ();
			}
		}

		void OnDailyGiftOpens (OpenDailyGiftBoxData data) {
			_handManager.HideAllHandsOfType (TutorialHand.Location.DailyGiftBox);
			ExecuteFinalStep();
		}

		/// <summary>
		/// Unlike the other overrides, listeners are removed here before calling the base.
		/// </summary>
		protected override void RemoveListeners () {
			openDailyGiftBoxSignal.RemoveListener(OnDailyGiftOpens);
			modalOpenedSignal.RemoveListener (OnModalOpen);
			base.RemoveListeners ();
		}

		/// <summary>
		/// Hides every hand, not just the box hands, after the base cleanup.
		/// </summary>
		public override void Cleanup () {
			base.Cleanup ();
			_handManager.HideAll();
		}
	}
}
