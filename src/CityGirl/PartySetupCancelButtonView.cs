/*
 * Provides a cancel button for party setup that stays hidden from Start until
 * StartPartySetupSignal fires. A click dispatches the cancel signal plus a HUD signal carrying
 * this object's tag; hiding again is left to callers of HideButton.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.CityGirl
{
	public class PartySetupCancelButtonView : GameView
	{
		[Inject]
		public StartPartySetupSignal startPartySetupSignal { get; set; }

		[Inject]
		public CancelPartySetupSignal cancelPartySetupSignal { get; set; }

		[Inject]
		public InnerPopUpHideHudElementsSignal innerPopUpHideHudElementsSignal { get; set; }

		protected override void Start()
		{
			base.Start();

			// Hidden at startup; only the start-setup signal makes it visible.
			gameObject.SetActive(false);
		}

		protected override void AddListeners()
		{
			startPartySetupSignal.AddListener(ShowButton);
		}
	
		protected override void RemoveListeners()
		{
			startPartySetupSignal.RemoveListener(ShowButton);
		}

		/// <summary>
		/// The fromExtra flag is ignored; the button shows either way.
		/// </summary>
		private void ShowButton(bool fromExtra)
		{
			gameObject.SetActive(true);
		}

		public void HideButton()
		{
			gameObject.SetActive(false);
		}

		public void OnCancelPartyBtnClick()
		{
			cancelPartySetupSignal.Dispatch();
			innerPopUpHideHudElementsSignal.Dispatch(false, gameObject.tag);
		}
	}
}
