/*
 * Switches the closet between normal mode and party-outfit mode. At Start, and whenever an outfit
 * is selected for a party, RefreshViews checks whether the party service is waiting for an outfit.
 * In party mode it picks a suggested pack from the party's dress code and the player's level and
 * rank, and stores the pack on the service. It then shows the suggestion after one second, or
 * opens the closet in party mode if no pack matched; declining the suggestion also opens the
 * closet. Closing the inventory panel while an outfit is awaited restores normal mode and
 * dispatches the save signal; the saved-message completion then dispatches finish.
 */
using System.Collections.Generic;
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class PartyHandler : GameView
    {
		#pragma warning disable
        [Inject] public InnerPopUpHideHudElementsSignal hideHudElementsSignal { get; set; }
        [Inject] public PartyService partyService { get; set; }
        [Inject] public OutfitStateModel outfitStateModel { get; set; }
        [Inject] public IGeneralDialogService generalDialog { get; set; }
		[Inject] public TextConfigModel textConfigModel { get; set; }
		[Inject] public PlayerStateModel playerStateModel {get;set;}
        [Inject] public SelectOutfitForPartySignal selectOutfitForPartySignal { get; set; }
        [Inject] public OutfitPackConfigModel suggestedOutfitModel { get; set; }
        [Inject] public SaveCurrentOutfitForPartySignal saveCurrentOutfitForPartySignal { get; set; } 
        [Inject] public ShowSuggestedOutfitSignal showSuggestedOutfitSignal {get;set;}
        [Inject] public SuggestedOutfitCompleteSignal suggestedOutfitCompleteSignal {get;set;}
        [Inject] public PartyOutfitSavedMsgCompleteSignal partyOutfitSavedMsgCompleteSignal { get; set; } 
        [Inject] public FinishPartyOutfitSignal finishPartyOutfitSignal { get; set; }
		#pragma warning restore
		
        public GameObject closePanelButton;
        public InnerPopUpOpenClose inventoryOpenClose;

        public GameObject saveForPartyButton;
        public InventoryButtons bottomButtons;
        public AvatarConversationView conversation;
        
        private OutfitPackConfigData _outfitPackConfigData;

        protected override void Start()
        {
			base.Start();
            RefreshViews();
        }

        protected override void AddListeners()
        {
			base.AddListeners();
            inventoryOpenClose.OnToggleAnimCompleteEvent += OnInventoryOpenClose;

            selectOutfitForPartySignal.AddListener(RefreshViews);
            suggestedOutfitCompleteSignal.AddListener(HandleCloseSuggestedOutfitEvent);
            partyOutfitSavedMsgCompleteSignal.AddListener(OnClosedOutfitSavedMessage);
        }

        protected override void RemoveListeners()
        {
			base.RemoveListeners();
            inventoryOpenClose.OnToggleAnimCompleteEvent -= OnInventoryOpenClose;

            selectOutfitForPartySignal.RemoveListener(RefreshViews);
            suggestedOutfitCompleteSignal.RemoveListener(HandleCloseSuggestedOutfitEvent);
            partyOutfitSavedMsgCompleteSignal.RemoveListener(OnClosedOutfitSavedMessage);
        }

        public void RefreshViews()
        {
            if (partyService.IsWaitingForOutfit)
            {
                SetPartyMode();
            }
            else
            {
                SetClosetNormalMode();
            }
        }

        private void SetPartyMode()
        {
            PlayerStateData stateData = playerStateModel.GetState();
            // The result is stored on the service even when it is null.
            _outfitPackConfigData = suggestedOutfitModel.SelectPack("Party", partyService.PartyData.dressCode, stateData.level, stateData.rank);
            partyService.suggestedOutfitData = _outfitPackConfigData; 

            // A null pack means no suggestion is shown and the closet opens in party mode straight
            // away.
            if(_outfitPackConfigData != null)
                LeanTween.delayedCall(1f, ShowSuggestedOutfit);
            else
                OpenClosetWithPartyMode();

            // Hides HUD elements for this GameObject's tag, in both branches.
            this.hideHudElementsSignal.Dispatch(true, base.gameObject.tag);
        }

        /// <summary>
        /// Closing the panel is what saves the outfit: OnInventoryOpenClose sees the close while an
        /// outfit is awaited and dispatches the save. An outfit that is not ready only brings up
        /// the dialog.
        /// </summary>
        public void OnCreatePartyButtonClicked()
        {
            if (outfitStateModel.IsDressedForOutside(null,true))
            {
                inventoryOpenClose.ClosePanel();
            }
            else
            {
                ShowNotDressedForPartyDialog();
            }
        }

        private void ShowNotDressedForPartyDialog()
        {
            GeneralDialogData data = new GeneralDialogData();
            data.title = textConfigModel.GetText("PartyOutfitTitle");
            data.message = textConfigModel.GetText("PartyOutfitText");

            data.buttons.Add(new BasicDialogButtonData("OK"));

            generalDialog.Show(data, true);
        }

        private void ShowSuggestedOutfit()
        {
            this.showSuggestedOutfitSignal.Dispatch(_outfitPackConfigData, false);
        }

        /// <summary>
        /// If the suggested outfit was bought, the closet is not opened here.
        /// </summary>
        private void HandleCloseSuggestedOutfitEvent(bool didBuy)
        {
            if(!didBuy)
            {
                OpenClosetWithPartyMode();
            }
        }

        /// <summary>
        /// Starts the outfit stage, puts the save-for-party button in place of the bottom buttons,
        /// hides the close button, and opens the panel after a one-second delay.
        /// </summary>
        private void OpenClosetWithPartyMode()
        {
            partyService.StartOutfitStage();

            SetClosetPartyMode();

            HideClosetActionButton();

            LeanTween.delayedCall(1f,OpenInventory);
        }

        void OpenInventory()
        {
            inventoryOpenClose.OpenPanel();
        }
                
        private void OnInventoryOpenClose(bool open)
        {
            // Only a close matters, and only while an outfit is awaited. Closes in normal mode do
            // nothing here.
            if (!open)
            {
                if (partyService.IsWaitingForOutfit)
                {
                    SaveClosetOutfitForParty();
                }
            }
        }

        private void SetClosetPartyMode()
        {
            bottomButtons.Hide();
            saveForPartyButton.SetActive(true);
        }

        private void HideClosetActionButton()
        {
            if (closePanelButton != null)
            {
                closePanelButton.SetActive(false);
            }
        }

        private void SetClosetNormalMode()
        {
            bottomButtons.Show();

            saveForPartyButton.SetActive(false);
            if (closePanelButton != null)
            {
                closePanelButton.SetActive(true);
            }
        }

        private void SaveClosetOutfitForParty()
        {
            // Normal mode is restored before the save is dispatched, so the closet buttons are
            // back whatever listeners do next.
            SetClosetNormalMode();
            saveCurrentOutfitForPartySignal.Dispatch();
        }

        private List<string> GetRankImagePath()
        {
            return new List<string>();
        }

        private string GetUserName()
        {
            return playerStateModel.GetState().name;
        }

        protected override void OnUnRegister()
        {
            // Cancels tweens tied to this GameObject before the base unregisters.
            LeanTween.cancel(this.gameObject);
            base.OnUnRegister();
        }

        private void OnClosedOutfitSavedMessage()
        {
            this.finishPartyOutfitSignal.Dispatch();
        }
    }
}
