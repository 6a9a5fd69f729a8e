/*
 * Runs the party setup wizard as a phone panel that drives a PhoneScreensManager on the same
 * object. Opening the panel hides the back button and opens the Invite screen. When a screen
 * reports it is finished through the finish signal, the wizard hides the unlock view, ends the
 * Guests step with "ok" and closes the phone. The close button ends the same step with an empty
 * result instead. A blocker mask goes up while a locked-item popup is shown and comes down on any
 * unlock response or when the mask is tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.AssetManagement;

namespace TabTale.CityGirl
{
	/// <summary>
	/// RequireComponent ensures the GetComponent call in Awake finds a screens manager.
	/// </summary>
	[RequireComponent(typeof(PhoneScreensManager))]
	public class PartyWizard : PhonePanelView
	{ 
		public Button btnClose;
		public GameObject eventBlockerMask;
		
		/// <summary>
		/// The enum values double as screen indices, so Invite is index 0, which OpenScreen
		/// receives when the panel opens.
		/// </summary>
		public enum WizardScreens
		{
			Invite
		}
		
		private PhoneScreensManager _screenManager;

		[Inject]
		public PartyCreatedSignal partyCreatePhaseSignal { get; set; }
		
		[Inject]
		public FinishWizardScreenSignal wizardScreenSignal { get; set; }

		[Inject]
		public PartyCreateService partyService { get; set; }

		[Inject]
		public SelectOutfitForPartySignal selectOutfitForPartySignal { get; set; }

		[Inject]
		public HideUnlockEventViewSignal hideUnlockEventViewSignal { get; set; }

		[Inject]
		public OpenPhoneSignal openPhoneSignal { get; set; }

		[Inject]
		public PhoneCloseSignal closeSignal { get; set; }

		[Inject]
		public ShowLockedPartyItemPopupSignal showLockedPartyItemPopupSignal { get; set; }

		[Inject]
		public UnlockEventItemResponseSignal unlockEventItemResponseSignal { get; set; }

		[Inject]
		public TutorialStateModel tutorialStateModel { get; set; }

		[Inject] 
		public PartySetupStepEndedSignal partySetupStepEnded { get; set; }

		protected override void Awake()
		{
			_screenManager = GetComponent<PhoneScreensManager>();
			base.Awake();
		}
		
		protected override void AddListeners()
		{
			base.AddListeners();
			wizardScreenSignal.AddListener(OnFinishWizardScreen);
			btnClose.onClick.AddListener(OnCloseClick);
			showLockedPartyItemPopupSignal.AddListener(HandleLockPopupSignal);
			unlockEventItemResponseSignal.AddListener(HandleUnlockItemResponse);
		}
		
		protected override void RemoveListeners()
		{
			wizardScreenSignal.RemoveListener(OnFinishWizardScreen);
			btnClose.onClick.RemoveListener(OnCloseClick);
			showLockedPartyItemPopupSignal.RemoveListener(HandleLockPopupSignal);
			unlockEventItemResponseSignal.RemoveListener(HandleUnlockItemResponse);
			base.RemoveListeners();
		}

		private void HandleLockPopupSignal (Transform t, EventFeatureData efd)
		{
			// The mask blocks taps on the wizard while the locked-item popup is up. The transform
			// and item arguments are not used here.
			eventBlockerMask.SetActiveSafe(true);
		}

		private void HandleUnlockItemResponse (string s, bool success)
		{
			// The mask comes down on any unlock response, whether it succeeded or failed.
			eventBlockerMask.SetActiveSafe(false);
		}

		public void OnClickEventBlockerMask()
		{
			HideLockedItemPopup();
		}
		
		private void HideLockedItemPopup()
		{
			// This searches the whole scene for an EventLockView, and the mask is lowered even
			// when no view is found.
			EventLockView view = FindObjectOfType<EventLockView>();
			if (view != null)
			{
				view.Hide();
			}
			eventBlockerMask.SetActiveSafe(false);
		}
		
		public override bool HandleBackButtonPress()
		{
			// Reports the back press as not handled by this panel. Back navigation inside the
			// wizard goes through OnWizardBackKeyPressed.
			return false;
		}
		
		private void OnCloseClick()
		{
			// Ends the Guests step with an empty result and a new CostData, unlike the "ok" sent
			// when the Invite screen finishes.
			partySetupStepEnded.Dispatch(PartyStepType.Guests, string.Empty, new CostData());
		}

		public void OnWizardBackKeyPressed()
		{
			bool fromWizard = GoToPreviousScreen();
			if (!fromWizard)
			{
				// If the wizard has no earlier screen, the enclosing modal's screens manager steps
				// back instead.
				GetComponentInParent<PhoneModalView>().GetComponent<PhoneScreensManager>().GoToPrevScreen();
			}
		}
		
		private bool GoToPreviousScreen()
		{
			// The locked popup is hidden first so it does not stay over the screen being returned
			// to.
			HideLockedItemPopup();
			var didPrev = _screenManager.GoToPrevScreen();
			if (!didPrev)
			{
				CancelWizard();
			}
			return didPrev;
		}
		
		private void CancelWizard()
		{
		}
		
		private void OnFinishWizardScreen(WizardScreens screen)
		{
			hideUnlockEventViewSignal.Dispatch();
			// Only Invite has a case. Any other value would only hide the unlock view.
			switch (screen)
			{
				case WizardScreens.Invite:
					partySetupStepEnded.Dispatch(PartyStepType.Guests, "ok", new CostData());
					closeSignal.Dispatch();
					break;
			}
		}

		protected override void OnOpenPanel()
		{
			HideBackButton();
			_screenManager.OpenScreen((int)WizardScreens.Invite);
		}
	}
}
