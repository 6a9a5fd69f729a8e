/*
 * Hosts the phone modal, which opens a screen chosen by the data passed to SetData. Open-complete
 * and close-complete events from the modal base are rebroadcast as phone signals. Back-button
 * presses go first to the screen manager and only then to closing the modal.
 */
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using Screens = TabTale.CityGirl.PhoneModalView.Screens;

namespace TabTale.CityGirl
{
	[RequireComponent(typeof(PhoneScreensManager))]
	public class PhoneModalView : BaseModalView, IModalDataReciver<PhoneModalView.Screens>
	{
		private PhoneScreensManager _screenManager;

		/// <summary>
		/// Raised when the modal finishes closing, after the base class completes its own close
		/// handling.
		/// </summary>
		[Inject]
		public PhoneCloseCompleteSignal closeCompleteSignal { get; set; }

		[Inject]
		public PhoneOpenCompleteSignal phoneOpenCompleteSignal { get; set; }

		[Inject]
		public PhoneCloseSignal closeSignal { get; set; }

		[Inject]
		public TutorialStateModel tutorialStateModel { get; set; }

		public Button closeButton;

		/// <summary>
		/// The order of these values must match the order of the screen manager's screens array,
		/// because SetData uses the cast value as an index.
		/// </summary>
		public enum Screens
		{
			MainMenu,
			MyGirls,
			BuyPartySlot,
			PartyWizard,
			PartyInvitations,
			UpcomingParties,
			NoFriends
		}

		public void SetData(Screens data)
		{
			// The screen manager is assigned only here, so SetData must run before
			// HandleBackButtonPress uses it.
			_screenManager = GetComponent<PhoneScreensManager>();
			_screenManager.OpenScreen((int)data);
		}

		override protected void AddListeners()
		{
			base.AddListeners ();
			// Any dispatch of PhoneCloseSignal closes this modal while its listeners are
			// registered.
			closeSignal.AddListener(CloseModalView);
		}

		override protected void RemoveListeners()
		{
			closeSignal.RemoveListener(CloseModalView);
			base.RemoveListeners ();
		}

		override protected void OnModalOpenComplete()
		{
			base.OnModalOpenComplete();
		
			phoneOpenCompleteSignal.Dispatch();
		}

		override protected void OnModalCloseComplete()
		{
			base.OnModalCloseComplete();
			
			closeCompleteSignal.Dispatch();
		}

		override public bool HandleBackButtonPress()
		{
			// The back button does nothing while the "CreateParty" tutorial is running.
			if ( tutorialStateModel.IsTutorialInProgress("CreateParty") ) return false;

			if ( _screenManager.HandleBackButtonPressed() ) return true;

			// If the screen manager has nothing to go back to, the modal closes only while its
			// close button is showing.
			return HasCloseButton() && base.HandleBackButtonPress();

		}

		public void HideCloseButton()
		{
			closeButton.gameObject.SetActive(false);
		}

		override protected bool HasCloseButton()
		{
			return closeButton.isActiveAndEnabled;
		}
	}

	public class PhoneCloseSignal : Signal{}
	public class PhoneCloseCompleteSignal : Signal{}
	public class PhoneOpenCompleteSignal : Signal{}
}
