/*
 * Button that opens a list of premade parties available at the player's level and forwards a
 * confirmed, affordable choice through PartySetupOneTapSelectedSignal. The list's events are
 * hooked in Awake, and its items are filled in Start. The layout resets once the list finishes
 * adding items. _isOpen is shared by Toggle, Close and the background handler. Starting a setup
 * step, a non-drag background click or any confirmation closes the list, and cash or diamond
 * changes re-run the list's affordability check.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale;
using TabTale.Plugins;
using TabTale.Analytics;
using TabTale.Monetization;

namespace TabTale.CityGirl
{
	public class PartyOneTapSetupButtonView : GameView
	{
		[Header("Control:")]
		public PartyStepActionButtonLayout _layout;
		public PartyOneTapListView ListView;

		[Inject] public BgClickedSignal bgClickedSignal { get; set; }
		[Inject] public PartySetupStepStartedSignal partySetupStepStartedSignal { get; set; }
		[Inject] public PartySetupOneTapSelectedSignal partySetupOneTapSelectedSignal { get; set; }
        [Inject] public SfxChannel sfxChannel { get; set; }
        [Inject] public GlobalSounds globalSounds { get; set; }
        [Inject] public UpdateCashSignal updateCashSignal { get; set; }
		[Inject] public UpdateDiamondsSignal updateDiamondsSignal {get;set;}
        [Inject] public OpenPhoneSignal openPhoneSignal { get; set; }
        [Inject] public PremadePartyConfigModel premadePartyModel {get;set;}
		[Inject] public PlayerStateModel playerStateModel {get;set;}
		
		public MoveCameraToPoint moveCameraToPoint;
		
		private bool _isOpen;

		protected override void Awake ()
		{
			// Falls back to a layout on this same object when none is assigned in the inspector,
			// before the base Awake runs.
			if (_layout == null) {
				_layout = GetComponent<PartyStepActionButtonLayout> ();
			}
			base.Awake ();
			ListView.SelectedOptionEvent += OnSelectedOption;
			ListView.ConfirmedOptionEvent += OnConfirmedOption;
		}

        private void Start()
        {
			ListView.FinishedAddingItemsEvent += ListView_FinishedAddingItemsEvent;
			// Items come from the premade model, filtered by the current player level.
			List<PremadePartyConfigData> allItems = premadePartyModel.GetAllAvailableData(playerStateModel.GetState().level);
			
			ListView.SetItems(allItems);
        }

		void ListView_FinishedAddingItemsEvent ()
		{
			_layout.Reset ();
		}

		void OnSelectedOption (PremadePartyConfigData optionData, bool isAffordable)
		{
			
		}

		/// <summary>
		/// Every confirmation closes the list, but only an affordable one is dispatched.
		/// </summary>
		void OnConfirmedOption (PremadePartyConfigData optionData, bool isAffordable)
		{
            if (isAffordable)
            {
				partySetupOneTapSelectedSignal.Dispatch(optionData);
            }
            Close();
		}

        /// <summary>
        /// When a camera mover is assigned, the camera moves to this button's x on every toggle,
        /// open or close. Only opening plays the tap sound.
        /// </summary>
        public void Toggle()
		{
			if (_isOpen)
            {
                Close();
                
            }
            else {
                
				sfxChannel.Play ( globalSounds.tapSnd );
                _isOpen = true;
                _layout.DoOpenAnim();
            }
			if(moveCameraToPoint != null)
				moveCameraToPoint.MoveCameraX(this.transform.position, true);
		}

		protected override void AddListeners ()
		{
			// Base listeners are added first here and removed last in RemoveListeners, so the two
			// mirror each other.
			base.AddListeners ();
			partySetupStepStartedSignal.AddListener (PartySetupStepStarted);
			bgClickedSignal.AddListener(OnBgClick);
			updateCashSignal.AddListener(CashChanged);
			updateDiamondsSignal.AddListener(DiamondsChanged);
		}

		protected override void RemoveListeners ()
		{
			partySetupStepStartedSignal.RemoveListener (PartySetupStepStarted);
			bgClickedSignal.RemoveListener(OnBgClick);
			updateCashSignal.RemoveListener(CashChanged);
			updateDiamondsSignal.RemoveListener(DiamondsChanged);
			base.RemoveListeners ();
		}

		void PartySetupStepStarted (PartyStepType selectedStepType)
		{
			Close ();
		}

		void CashChanged (CurrencyStateData currencyData)
		{
			ListView.RefreshAffordability ();
		}

		void DiamondsChanged (CurrencyStateData currencyData)
		{
			ListView.RefreshAffordability ();
		}

		public void OnBgClick (bool isDrag)
		{
			// A drag across the background does not close the list.
			if (!isDrag && _isOpen) {
				Close ();
			}
		}

		public void Close ()
		{
			_isOpen = false;
			_layout.DoCloseAnim ();
		}

		public void ShowButton ()
		{
			var cg = GetComponent<CanvasGroup> ();
			cg.alpha = 1;
			cg.interactable = true;
			cg.blocksRaycasts = true;
		}

		public void HideButton ()
		{
			var cg = GetComponent<CanvasGroup> ();
			cg.alpha = 0;
			cg.interactable = false;
			cg.blocksRaycasts = false;
		}
	}
}
