/*
 * Drives one party-setup step button (theme, catering, dress code or guests) that opens an options
 * list, previews or buys options, and closes again. Every step button listens to
 * PartySetupStepStartedSignal: the matching button opens, or rolls back and closes if already
 * open, while the others roll back and hide. Buying or dismissing dispatches
 * PartySetupStepEndedSignal, after which each non-disabled button reappears and plays the close
 * animation after a 0.1 s delay. _isInTransitionState blocks input until the layout reports that
 * an animation has ended, and _isDisabled freezes the graphics while the tutorial restricts steps.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
	public class PartyStepButtonView : GameView
	{
		[Header("Data:")]
		public PartyStepType stepType;

		[Header("Control:")]
		public PartyStepActionButtonLayout _layout;

		public PartyOptionListView ListView;

		public Animator OptionsHolderAnimator;

		[Header("Graphics:")]
		public Image ActionButtonImage;
		public Image ClosedButton;
		public Image ButtonCircleImage;
		public Image TipImage;
	
		public Sprite ActionButtonSelected;
		public Sprite ActionButtonUnselected;
	
		public Sprite ClosedButtonSelected;
		public Sprite ClosedButtonUnselected;
	
		public Sprite ButtonCircleSelected;
		public Sprite ButtonCircleUnselected;
	
		public Sprite TipSelected;
		public Sprite TipUnselected;
	
		public Sprite ClosedButtonDisabled;
		public Sprite ButtonCircleDisabled;
		public Sprite TipDisabled;
	
		[Inject]
		public BgClickedSignal bgClickedSignal { get; set; }

		[Inject]
		public PartySetupStepStartedSignal partySetupStepStartedSignal { get; set; }

		[Inject]
		public PartySetupStepEndedSignal partySetupStepEndedSignal { get; set; }

		[Inject]
		public PartySetupStepPreviewSignal partyStepPreviewSignal { get; set; }

		[Inject]
		public OpenStoreSignal openStoreSignal { get; set; }

		[Inject]
		public EventFeatureStateModel eventFeatureModel { get; set; }

		[Inject]
		public SfxChannel sfxChannel { get; set; }

		[Inject]
		public GlobalSounds globalSounds { get; set; }

		[Inject]
		public UpdateCashSignal updateCashSignal { get; set; }

		[Inject]
		public UpdateDiamondsSignal updateDiamondsSignal { get; set; }

		[Inject]
		public OpenPhoneSignal openPhoneSignal { get; set; }

		[Inject]
		public PartyCreateService partyCreateService { get; set; }

		[Inject]
		public FinishWizardScreenSignal finishScreenSignal { get; set; }

		[Inject]
		public PositionAvatarForPartySignal positionAvatarForPartySignal { get; set; }
	
		[Inject]
		public TutorialStateModel tutorialStateModel { get; set; }

		/// <summary>
		/// _isOpen is the logical open state, set before the layout animation runs;
		/// _isDraggingInside suppresses background-click closing while a drag started inside the
		/// list.
		/// </summary>
		private bool _isOpen;
		private bool _isInTransitionState;
		private bool _isDraggingInside;
		private bool _isDisabled;

		protected override void Awake()
		{
			// Falls back to a layout on the same object when none is assigned.
			if (_layout == null)
			{
				_layout = gameObject.GetComponent<PartyStepActionButtonLayout>();
			}
		
			base.Awake();
		
			ListView.SelectedOptionEvent += OnSelectedOption;
			ListView.ConfirmedOptionEvent += OnConfirmedOption;

			// Both animation ends clear the transition lock, so Toggle and step-start signals are
			// accepted again.
			_layout.OnOpenAnimationComplete += ResetTransitionState;
			_layout.OnCloseAnimationComplete += ResetTransitionState;
		}
	
		private void UpdateGraphics()
		{
			// While disabled, the tutorial's disabled sprites stay in place.
			if (_isDisabled)
			{
				return;
			}

			// && binds tighter than ||, so each button checks only its own step; e.g. a Catering
			// button looks selected only when HasCatering is true.
			if (stepType == PartyStepType.Theme && partyCreateService.HasTheme() 
				|| stepType == PartyStepType.Catering && partyCreateService.HasCatering() 
				|| stepType == PartyStepType.DressCode && partyCreateService.HasDresscode() 
				|| stepType == PartyStepType.Guests && partyCreateService.HasGuests())
			{
				ActionButtonImage.sprite = ActionButtonSelected;
				ClosedButton.sprite = ClosedButtonSelected;
			
				TipImage.sprite = TipSelected;
			
				ButtonCircleImage.sprite = ButtonCircleSelected;
			}
			else
			{
				ActionButtonImage.sprite = ActionButtonUnselected;
				ClosedButton.sprite = ClosedButtonUnselected;
			
				TipImage.sprite = TipUnselected;
			
				ButtonCircleImage.sprite = ButtonCircleUnselected;
			}
		}
	
		protected override void Start()
		{
			// Resetting the layout after the items are added makes the button start in its closed
			// look.
			ListView.FinishedAddingItemsEvent += ListView_FinishedAddingItemsEvent;
		
			switch (stepType)
			{
				case PartyStepType.Theme:
					List<EventFeatureData> themes = eventFeatureModel.GetFeatures("Theme");
					ListView.SetItems(themes);
					break;
			
				case PartyStepType.Catering:
					List<EventFeatureData> catering = eventFeatureModel.GetFeatures("Catering");
					ListView.SetItems(catering);
					break;
			
				case PartyStepType.DressCode:
					// Guests gets no option list because it is handled through the phone wizard.
					List<EventFeatureData> dressCodes = eventFeatureModel.GetFeatures("DressCode");
					ListView.SetItems(dressCodes);
					break;
		
				// guests is handled separately;
			}
		
			UpdateGraphics();
		}

		private void ListView_FinishedAddingItemsEvent()
		{
			_layout.Reset();
		}
	
		private void OnSelectedOption(EventFeatureData optionData, bool isAffordable)
		{
			// Unaffordable selections do nothing here; confirming them opens the store.
			if (isAffordable)
			{
				// Preview option
				if (stepType == PartyStepType.DressCode)
				{
					// Dress codes are bought on selection rather than previewed; a failed
					// restriction check is silently ignored here, and the locked popup appears
					// only on confirm.
					if (!playerStateModel.CanPlayerMatchRestrictions(optionData.GetConfig().restrictions))
					{
						return;
					}

					Purchase(optionData);
					UpdateGraphics();
				}
				else
				{
					partyStepPreviewSignal.Dispatch(optionData);
				}
			}
		}
	
		[Inject]
		public PlayerStateModel playerStateModel { get; set; }

		[Inject]
		public ShowLockedPartyItemPopupSignal showLockedPartyItemPopupSignal { get; set; }

		private void OnConfirmedOption(EventFeatureData optionData, bool isAffordable)
		{
			// Restrictions are checked before affordability, so locked options show the popup even
			// when affordable.
			if (!playerStateModel.CanPlayerMatchRestrictions(optionData.GetConfig().restrictions))
			{
				showLockedPartyItemPopupSignal.Dispatch(transform, optionData);
				return;
			}

			if (isAffordable)
			{
				// Currency enough, go for it.
				Purchase(optionData);
				UpdateGraphics();
			}
			else
			{
				ListView.ResetSelected();

				// The empty catch covers a missing matching item or Animator, since Find or
				// GetComponent then gives null.
				try
				{
					PartyOptionListItemView view = ListView.ItemList.Find(t => t.GetId() == optionData.id);
					view.gameObject.GetComponent<Animator>().SetBool("ON", false);
				}
				catch (System.Exception)
				{
				}

				// Indexes costs[0], so an unaffordable option must have at least one configured
				// cost.
				openStoreSignal.Dispatch(new OpenStoreData(
					optionData.GetConfig().costs[0].type, optionData.GetConfig().type, 
					optionData.id, optionData.GetConfig().name));
			}
		}

		private void Purchase(EventFeatureData optionData)
		{
			// A default CostData is used when no cost is configured, so free options still end the
			// phase.
			CostData costData = new CostData();

			if (optionData.GetConfig() != null && optionData.GetConfig().costs != null && optionData.GetConfig().costs.Count > 0)
			{
				costData = optionData.GetConfig().costs[0];
			}

			EndPartyPhase(stepType, optionData.id, costData);
			sfxChannel.Play(globalSounds.rewardSound);
			positionAvatarForPartySignal.Dispatch(true);
			Close();
		}

		private void EndPartyPhase(PartyStepType stepType, string optionDataid, CostData costData)
		{
			partySetupStepEndedSignal.Dispatch(stepType, optionDataid, costData);
		}

		/// <summary>
		/// Restores the preview of the already committed option, or dispatches a bare feature of
		/// the step's type so listeners clear that preview; dress codes only reselect the list
		/// item.
		/// </summary>
		private void RollbackSelection()
		{
			if (stepType == PartyStepType.Theme)
			{
				string themeId = partyCreateService.PartyData.theme;
				if (!string.IsNullOrEmpty(themeId))
				{
					ListView.SelectItemById(themeId, true);
					EventFeatureData themeEvent = eventFeatureModel.GetFeatures("Theme").Find(ef => ef.id == themeId);
					if (themeEvent != null)
					{
						partyStepPreviewSignal.Dispatch(themeEvent);
					}
				}
				else
				{
					// The placeholder carries only the config type and no id.
					EventFeatureData eventFeature = new EventFeatureData();
					EventFeatureConfigData configData = new EventFeatureConfigData();
					configData.type = "Theme";
					eventFeature.SetConfig(configData);
					partyStepPreviewSignal.Dispatch(eventFeature);
				}
			}
			else if (stepType == PartyStepType.Catering)
			{
				string cateringId = partyCreateService.PartyData.catering;
				if (!string.IsNullOrEmpty(cateringId))
				{
					ListView.SelectItemById(cateringId, true);
					EventFeatureData cateringEvent = eventFeatureModel.GetFeatures("Catering").Find(ef => ef.id == cateringId);
					if (cateringEvent != null)
					{
						partyStepPreviewSignal.Dispatch(cateringEvent);
					}
				}
				else
				{
					EventFeatureData eventFeature = new EventFeatureData();
					EventFeatureConfigData configData = new EventFeatureConfigData();
					configData.type = "Catering";
					eventFeature.SetConfig(configData);
					partyStepPreviewSignal.Dispatch(eventFeature);
				}
			}
			else if (stepType == PartyStepType.DressCode)
			{
				string dresscodeId = partyCreateService.PartyData.dressCode;
				if (!string.IsNullOrEmpty(dresscodeId))
				{
					ListView.SelectItemById(dresscodeId, true);
				}
			}
		}

		private void FriendInviteFinished(PartyWizard.WizardScreens screen)
		{
			UpdateGraphics();
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			partySetupStepStartedSignal.AddListener(PartySetupStepStarted);
			partySetupStepEndedSignal.AddListener(PartySetupStepEnded);
			bgClickedSignal.AddListener(OnBgClick);
		
			updateCashSignal.AddListener(CashChanged);
			updateDiamondsSignal.AddListener(DiamondsChanged);
		
			// Only the guests button listens for the wizard finishing, which refreshes its
			// selected look.
			if (stepType == PartyStepType.Guests)
			{
				finishScreenSignal.AddListener(FriendInviteFinished);
			}
		}
	
		protected override void RemoveListeners()
		{
			partySetupStepStartedSignal.RemoveListener(PartySetupStepStarted);
			partySetupStepEndedSignal.RemoveListener(PartySetupStepEnded);
			bgClickedSignal.RemoveListener(OnBgClick);
		
			updateCashSignal.RemoveListener(CashChanged);
			updateDiamondsSignal.RemoveListener(DiamondsChanged);
			
			if (stepType == PartyStepType.Guests)
			{
				finishScreenSignal.RemoveListener(FriendInviteFinished);
			}
		
			base.RemoveListeners();
		}
	
		public void StartedDrag()
		{
			_isDraggingInside = true;
		}
	
		public void EndedDrag()
		{
			_isDraggingInside = false;
		}
	
		private void CashChanged(CurrencyStateData currencyData)
		{
			ListView.RefreshAffordability();
		}
	
		private void DiamondsChanged(CurrencyStateData currencyData)
		{
			ListView.RefreshAffordability();
		}

		private void PartySetupStepStarted(PartyStepType selectedStepType)
		{
			if (_isInTransitionState)
			{
				return;
			}

			if (stepType == selectedStepType)
			{
				if (!_isOpen) // Closed
				{
					ShowButton();

					sfxChannel.Play(globalSounds.tapSnd);
					// Centres the camera on this button's horizontal position.
					GameObject.FindObjectOfType<AvatarPositioning>().MoveCamera(transform.position.x);

					// Guests opens the phone wizard instead of the list and leaves _isOpen false.
					if (selectedStepType == PartyStepType.Guests)
					{
						openPhoneSignal.Dispatch(PhoneModalView.Screens.PartyWizard);
					}
					else
					{
						ListView.RefreshAffordability();
						_isOpen = true;
						_isInTransitionState = true;
						_layout.DoOpenAnim();
					}
				}
				else // Opened
				{
					// The same step requested while open acts as a dismiss: roll back, end with an
					// empty id, and lock until the close animation finishes.
					RollbackSelection();
					EndPartyPhase(stepType, string.Empty, new CostData());
					_isInTransitionState = true;
					Close();
				}
			}
			else if (stepType != selectedStepType)
			{
				// Another step was chosen, so this one reverts its preview and hides.
				RollbackSelection();
				HideButton();
				Close();
			}
		}

		private void PartySetupStepEnded(PartyStepType selectedStepType, string optionSelection, CostData cost)
		{
			if (!_isDisabled)
			{
				ShowButtonAndInitClosedState();
			}
		}

		public void ShowButtonAndInitClosedState()
		{
			// The transition lock is set only if the button was open. If it was already closed,
			// DoCloseAnim returns early, no completion event arrives, and a lock set here would
			// never clear.
			GameApplication.Instance.CoroutineFactory.DelayAction(delegate
			{
				ShowButton();
			
				if (_isOpen)
				{
					_isInTransitionState = true;
				}
			
				_isOpen = false;
				_layout.DoCloseAnim();
			}, 0.1f);
		}

		public void Toggle()
		{
			if (_isDisabled || _isInTransitionState)
			{
				return;
			}

			if (!_isOpen)
			{
				partySetupStepStartedSignal.Dispatch(stepType);
			}
			else
			{
				// While the party tutorial runs, an open step cannot be dismissed by tapping.
				if (!tutorialStateModel.HasPartyTutorialFinished)
				{
					return;
				}

				UpdateSelections();

				// Called directly rather than dispatched; with _isOpen true and the same step,
				// this takes the dismiss branch.
				PartySetupStepStarted(stepType);
				positionAvatarForPartySignal.Dispatch(true);
			}
		}

		private void UpdateSelections()
		{
			switch (stepType)
			{
				case PartyStepType.DressCode:

					// Every dress code item is forced into its pressed animator state after each
					// animation or toggle.
					for (int i = 0; i < ListView.ItemList.Count; i++)
					{
						ListView.ItemList[i].gameObject.GetComponent<Animator>().SetBool("ON", true);
						ListView.ItemList[i].gameObject.GetComponent<Animator>().Play("Pressed");
					}

					break;
			}
		}

		private void ResetTransitionState()
		{
			_isInTransitionState = false;

			UpdateSelections();
		}

		public void ShowButton()
		{
			CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
		
			canvasGroup.alpha = 1;
			canvasGroup.interactable = true;
			canvasGroup.blocksRaycasts = true;
		
			_isDraggingInside = false;
		
			UpdateGraphics();
		}

		public void HideButton()
		{
			CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
		
			canvasGroup.alpha = 0;
			canvasGroup.interactable = false;
			canvasGroup.blocksRaycasts = false;
		
			_isDraggingInside = false;
		
			UpdateGraphics();
		
			// Hiding an open button also closes its options.
			if (_isOpen)
			{
				Close();
			}
		}

		public void OnBgClick(bool isDrag)
		{
			if (!tutorialStateModel.HasPartyTutorialFinished)
			{
				return;
			}

			// Only an open button with no drag inside reacts; it follows the same rollback-and-end
			// sequence as dismissing by toggle.
			if (!_isDraggingInside && _isOpen)
			{
				_isDraggingInside = false;

				_isInTransitionState = true;

				RollbackSelection();
				EndPartyPhase(stepType, string.Empty, new CostData());

				Close();

				positionAvatarForPartySignal.Dispatch(true);
			}
		}

		public void Close()
		{
			// Only the options animator and the list selection are reset here; the width animation
			// runs through ShowButtonAndInitClosedState once the step-ended signal arrives.
			OptionsHolderAnimator.SetTrigger("Close");

			_isOpen = false;
			ListView.ResetSelectedItem();
		}

		public void UpdateStateForTutorial(PartyStepType currentActiveType)
		{
			// Scrolling is turned off on every call, whichever step is active.
			_layout.scrollRect.enabled = false;

			// PartyStepType.None disables every button; the disabled branch leaves
			// ActionButtonImage unchanged.
			if (stepType != currentActiveType || currentActiveType == PartyStepType.None)
			{
				ClosedButton.sprite = ClosedButtonDisabled;

				TipImage.sprite = TipDisabled;

				ButtonCircleImage.sprite = ButtonCircleDisabled;

				_isDisabled = true;
			}
			else
			{
				ActionButtonImage.sprite = ActionButtonUnselected;
				ClosedButton.sprite = ClosedButtonUnselected;
				
				TipImage.sprite = TipUnselected;
				
				ButtonCircleImage.sprite = ButtonCircleUnselected;

				_isDisabled = false;
			}
		}
	}
}
