/*
 * Deactivates this HUD element while an inner pop-up reports itself open and reactivates it when
 * closed. The signal is ignored during an active tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.CityGirl
{
	public class InnerPopUpHideView : GameView
	{
		#region dependencies / members
		[Inject]
		public InnerPopUpHideHudElementsSignal hideHudElementsSignal{ get; set; }
		
		[Inject]
		public TutorialStateModel tutorialStateModel { get; set; }
		#endregion
		#region state management

		protected override void AddListeners ()
		{
			hideHudElementsSignal.AddListener (OnInnerPopUpOpen);
		}
		
		protected override void RemoveListeners ()
		{
			hideHudElementsSignal.RemoveListener (OnInnerPopUpOpen);
		}

		/// <summary>
		/// During a tutorial the element keeps its current active state. Otherwise the active state
		/// is the inverse of isOpen, so it is hidden while the pop-up is open.
		/// </summary>
		private void OnInnerPopUpOpen(bool isOpen, string tag)
		{
			if (tutorialStateModel.IsTutorialActiveInCurrentScene)
			{
				return;
			}
			gameObject.SetActive(!isOpen);
		}
		#endregion
	}
}
