using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale;
using TabTale.Monetization;

namespace TabTale.CityGirl
{
	public class PartyButtonView : GameView
	{
		/// <summary>
		/// Tracks whether the option list is expanded. OnClick sets and clears it, Close clears it,
		/// and OnBgClicked checks it so a background click only closes an open list.
		/// </summary>
		private bool _isOpen;
		/// <summary>
		/// Set by SetDisabled when the party service says events can't be planned. OnClick then
		/// plays the locked sound and shows the tooltip instead of acting.
		/// </summary>
		private bool _isDisabled;
		[Header("Control:")]
		public PartyStepActionButtonLayout _layout;
		public PartyOptionListView ListView;
		public GameObject CallToAction;
		public GameObject lockTooltip;
		public Animator lockTooltipAnimator;
		/// <summary>
		/// Animator trigger names that OnClick uses to show the lock tooltip and, three seconds
		/// later, to hide it.
		/// </summary>
		public string lockedTooltipShowTrigger;
		public string lockedTooltipHideTrigger;
		[Header("Visuals:")]
		public Sprite ActionCloseDisabled;
		public Sprite ActionBtnDisabled;
		public Sprite ActionCloseEnabled;
		public Sprite ActionBtnEnabled;
		public Image ActionClose;
		public Image ActionBtn;
		[Inject] public SfxChannel sfxChannel { get; set; }
		[Inject] public GlobalSounds globalSounds { get; set; }
		[Inject] public BgClickedSignal bgClickedSignal { get; set; }
		[Inject] public TutorialStateModel tutorialStateModel { get; set; }
		[Inject] public StartPartySetupSignal startPartySetupSignal { get; set; }
		[Inject] public InnerPopUpHideHudElementsSignal innerPopUpHideHudElementsSignal { get; set; }
		[Inject] public PartyInvitationSharedModel partyInvitationSharedModel { get; set; }
		[Inject] public OpenStoreSignal openStoreSignal { get; set; }
		[Inject] public CurrencyStateModel currencyStateModel { get; set; }
		[Inject] public PurchaseSlotRequestSignal purchaseSlotRequestSignal { get; set; }
		[Inject] public PurchaseSlotResponseSignal purchaseSlotResponseSignal { get; set; }
		[Inject] public EventFeatureStateModel eventFeatureStateModel { get; set; }
		[Inject] public PositionAvatarForPartySignal positionAvatarForPartySignal { get; set; }
		[Inject] public PartyCreationDoneSignal partyCreationDoneSignal { get; set; }
		[Inject] public PartyAcceptanceDoneSignal partyAcceptanceDoneSignal { get; set; }
		[Inject] public PartyService partyService { get; set; }
		
		
		
		/// <summary>
		/// True between StartDrag and EndDrag, and reset by ShowButton and HideButton. While it is
		/// true, background clicks do not close the list.
		/// </summary>
		private bool _isDraggingInside;
		/// <summary>
		/// Local z before the list was moved forward; SendListToBackOfAvatar tweens back to it.
		/// </summary>
		private float _orgZ;

		/// <summary>
		/// Builds the option list first, then applies the enabled or disabled state from the party
		/// service, then shows or hides the whole button depending on whether the tutorial is
		/// mandatory.
		/// </summary>
		protected override void Start ()
		{
			base.Start ();
			CreateAnotherPartyPopulateList ();
			Refresh ();
			InitButton ();
		}

		public void Refresh ()
		{
			// Passes the component's own enabled flag, so a disabled component hides the
			// call-to-action.
			ToggleCallToAction (enabled);

			if (!partyService.CanPlanEvents) {
				SetDisabled ();
			} else {
				SetEnabled ();
			}
		}

		/// <summary>
		/// Builds two fixed options: 'planParty', priced by the extra-event cost from the event
		/// feature model, and 'noThanks', whose empty cost list means no price is shown.
		/// PlanAnotherParty and UpdateSelections match on exactly these ids.
		/// </summary>
		private void CreateAnotherPartyPopulateList ()
		{
			var listItem = new List<EventFeatureData> ();
			var scheduleData = new EventFeatureData { id = "planParty" };
			scheduleData.SetConfig (new EventFeatureConfigData {
				name = "Plan Party",
				id = "planParty",
				costs = eventFeatureStateModel.GetExtraEventCost ()
			});
			listItem.Add (scheduleData);
			var rejectData = new EventFeatureData { id = "noThanks" };
			rejectData.SetConfig (new EventFeatureConfigData {
				name = "No, I'll Wait",
				id = "noThanks",
				costs = new List<CostData> ()

			});
			listItem.Add (rejectData);

			ListView.SetItems (listItem);
		}

		public void ToggleCallToAction (bool callenabled)
		{
			// Until the party tutorial is finished, the marker is left untouched in either
			// direction.
			if (!tutorialStateModel.HasPartyTutorialFinished)
				return;
			
			if (callenabled) {
				// The marker shows only when there is neither a next upcoming party nor any
				// accessible party; for example, a single accessible party hides it.
				var isEmpty = partyInvitationSharedModel.GetNextUpcomingParty () == null &&
				              partyInvitationSharedModel.GetAccessibleParties ().IsNullOrEmpty ();
				CallToAction.SetActive (isEmpty);
			} else {
				CallToAction.SetActive (false);
			}
		}

		/// <summary>
		/// 'noThanks' closes the list, sends the avatar back (false) and resets the 'ON' trigger on
		/// the selected item's animator. 'planParty' acts only when isConfirmation is true, sending
		/// a purchase request for the first configured cost. Any other id does nothing.
		/// </summary>
		private void PlanAnotherParty (EventFeatureData optionData, bool isConfirmation)
		{
			if (optionData.id == "noThanks") {
				Close ();
				positionAvatarForPartySignal.Dispatch(false);

				var selectedAnimator = ListView.SelectedItem != null ? ListView.SelectedItem.GetComponent<Animator>() : null;
				
				if (selectedAnimator != null)
				{
					selectedAnimator.ResetTrigger("ON");	
				}
			
			} else if (optionData.id == "planParty") {
				if (isConfirmation) {
					// Falls back to a new default CostData when the config has no costs, so the
					// request always carries exactly one entry.
					var data = new CostData ();
					if (optionData.GetConfig () != null && optionData.GetConfig ().costs != null && optionData.GetConfig ().costs.Count > 0)
						data = optionData.GetConfig ().costs [0];
					
					purchaseSlotRequestSignal.Dispatch (new List<CostData> { data });
					
				}
			}
		}

		public void StartDrag ()
		{
			_isDraggingInside = true;
		}

		public void EndDrag ()
		{
			_isDraggingInside = false;
		}

		/// <summary>
		/// Both selection and confirmation call PlanAnotherParty with isConfirmation true, so
		/// selecting 'planParty' already sends the purchase request.
		/// </summary>
		private void OnSelectedOption (EventFeatureData optionData, bool isAffordable)
		{
			PlanAnotherParty (optionData, true);
		}

		private void OnConfirmedOption (EventFeatureData optionData, bool isAffordable)
		{
			PlanAnotherParty (optionData, true);
		}


		/// <summary>
		/// Only a successful purchase closes the list and starts creation with the extra flag. A
		/// failed one leaves the list as it is.
		/// </summary>
		private void OnPartySlotPurchaseResponce (bool success)
		{
			if (success) {
				Close ();
				StartPartyCreation (true);
			}
		}

		private void ListView_FinishedAddingItemsEvent ()
		{
			_layout.Reset ();
		}

		/// <summary>
		/// Every subscription here has a matching removal in RemoveListeners; keep the two in step.
		/// </summary>
		protected override void AddListeners ()
		{
			purchaseSlotResponseSignal.AddListener (OnPartySlotPurchaseResponce);
			bgClickedSignal.AddListener(OnBgClicked);
			partyCreationDoneSignal.AddListener (OnPartyCreationUpdate);
			partyAcceptanceDoneSignal.AddListener (OnPartyCreationUpdate);
			ListView.FinishedAddingItemsEvent += ListView_FinishedAddingItemsEvent;
			ListView.SelectedOptionEvent += OnSelectedOption;
			ListView.ConfirmedOptionEvent += OnConfirmedOption;
		}

		protected override void RemoveListeners ()
		{
			purchaseSlotResponseSignal.RemoveListener (OnPartySlotPurchaseResponce);
			bgClickedSignal.RemoveListener(OnBgClicked);
			partyCreationDoneSignal.RemoveListener (OnPartyCreationUpdate);
			partyAcceptanceDoneSignal.RemoveListener (OnPartyCreationUpdate);
			ListView.FinishedAddingItemsEvent -= ListView_FinishedAddingItemsEvent;
			ListView.SelectedOptionEvent -= OnSelectedOption;
			ListView.ConfirmedOptionEvent -= OnConfirmedOption;
		}

		/// <summary>
		/// Both creation and acceptance re-evaluate the call-to-action, since either can change
		/// whether an upcoming or accessible party exists.
		/// </summary>
		void OnPartyCreationUpdate (PartyData data)
		{
			ToggleCallToAction (true);
		}

		private void OnBgClicked(bool isDrag)
		{
			if (!_isDraggingInside && _isOpen)
			{
				Close();
				positionAvatarForPartySignal.Dispatch(false);

			}
		}

		/// <summary>
		/// A mandatory tutorial hides the button entirely (alpha 0, no input). Otherwise the button
		/// is shown and the marker refreshed.
		/// </summary>
		private void InitButton ()
		{
			if (tutorialStateModel.IsTutorialMandatory) {
				HideButton ();
				return;
			}
			ShowButton ();
		}

		/// <summary>
		/// When disabled, shows the lock tooltip and hides it after 3 s, through the animator's
		/// hide trigger if one is assigned or else by deactivating the tooltip. When enabled,
		/// owning at least one upcoming party toggles the list open or closed, and owning none
		/// starts creation without the extra flag.
		/// </summary>
		public void OnClick ()
		{
			if (_isDisabled) {
				sfxChannel.Play (globalSounds.lockedSnd);
				lockTooltip.SetActiveSafe (true);
				if (lockTooltipAnimator != null) {
					lockTooltipAnimator.SetTrigger (lockedTooltipShowTrigger);
					LeanTween.delayedCall (this.gameObject, 3.0f, () =>
					{
						lockTooltipAnimator.SetTrigger (lockedTooltipHideTrigger);
					});
				} else {
					LeanTween.delayedCall (this.gameObject, 3.0f, () =>
					{
						lockTooltip.SetActiveSafe (false);
					});
				}
				return;
			}
			
			sfxChannel.Play(globalSounds.tapSnd);

			if (partyInvitationSharedModel.GetOwnedUpcomingPartiesCount() > 0)
			{
				if (!_isOpen) {
					_isOpen = true;
					_layout.DoOpenAnim();
					UpdateSelections ();
					ToggleCallToAction (false);
					
					// Opening moves this object to local z -1 over 0.2 s, after saving its current
					// z.
					MoveOpenedListInFrontOfAvatar();
				} else {
					
					
					_isOpen = false;
					_layout.DoCloseAnim();
					ToggleCallToAction (true);
					positionAvatarForPartySignal.Dispatch(false);
					SendListToBackOfAvatar();
				}
			}
			else
			{
				StartPartyCreation(false);
			}
		}

		private void MoveOpenedListInFrontOfAvatar()
		{
			_orgZ = transform.localPosition.z;
			LeanTween.moveLocalZ(this.gameObject, -1, 0.2f);
		}

		private void SendListToBackOfAvatar()
		{
			LeanTween.moveLocalZ(this.gameObject, _orgZ, 0.2f);
		}

		/// <summary>
		/// Moves the avatar into party position and starts party setup with withExtra, which is
		/// true after a bought slot and false for a direct start. It then asks the HUD to hide
		/// elements, passing this object's tag.
		/// </summary>
		private void StartPartyCreation (bool withExtra)
		{
			positionAvatarForPartySignal.Dispatch (true);
			startPartySetupSignal.Dispatch (withExtra);
			innerPopUpHideHudElementsSignal.Dispatch(true, this.gameObject.tag);
		}
		
		/// <summary>
		/// Clears the disabled flag, swaps both images to their enabled sprites and fires the
		/// closed-button 'Enabled' trigger.
		/// </summary>
		public void SetEnabled ()
		{
			_isDisabled = false;
			ActionClose.sprite = ActionCloseEnabled;
			ActionBtn.sprite = ActionBtnEnabled;
			_layout.closedButtonAnimator.SetTrigger ("Enabled");
		}

		/// <summary>
		/// Sets the disabled flag, hides the call-to-action and fires the closed-button 'Disabled'
		/// trigger.
		/// </summary>
		public void SetDisabled ()
		{

			_isDisabled = true;
			CallToAction.SetActiveSafe(false);
			_layout.closedButtonAnimator.SetTrigger ("Disabled");
		}

		/// <summary>
		/// Needs a CanvasGroup on this object. Makes the button visible and clickable, clears the
		/// drag state and re-evaluates the call-to-action.
		/// </summary>
		public void ShowButton ()
		{
			var cg = GetComponent<CanvasGroup> ();
			cg.alpha = 1;
			cg.interactable = true;
			cg.blocksRaycasts = true;
			_isDraggingInside = false;
			ToggleCallToAction(true);
		}

		public void HideButton ()
		{
			var cg = GetComponent<CanvasGroup> ();
			cg.alpha = 0;
			cg.interactable = false;
			cg.blocksRaycasts = false;
			_isDraggingInside = false;
		}

		/// <summary>
		/// Collapses the list and clears its selection. It does not restore z or move the avatar,
		/// so callers such as OnBgClicked dispatch the avatar signal themselves.
		/// </summary>
		public void Close()
		{
			_isOpen = false;
			_layout.DoCloseAnim();
			ListView.ResetSelectedItem();
		}

		/// <summary>
		/// Marks the 'planParty' item as pressed (animator bool 'ON' plus the 'Pressed' state) so
		/// it appears preselected when the list opens.
		/// </summary>
		void UpdateSelections ()
		{
			
			for (int i = 0; i < ListView.ItemList.Count; i++) {
				if (ListView.ItemList[i].Data.id == "planParty") {
					ListView.ItemList[i].GetComponent<Animator> ().SetBool ("ON", true);
					ListView.ItemList[i].GetComponent<Animator> ().Play ("Pressed");
				}
			}
		}
	}

	/// <summary>
	/// Carries true to move the avatar into party position and false to move it back.
	/// </summary>
	public class PositionAvatarForPartySignal : Signal<bool> {}
}
