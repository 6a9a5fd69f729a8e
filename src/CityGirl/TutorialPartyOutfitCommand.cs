/*
 * Tutorial step that walks the player through saving a suggested party outfit. If the party
 * tutorial is active and a party is already owned, it force-ends the tutorial. Otherwise it makes
 * sure a party exists and picks a tutorial outfit pack. After one second it shows the
 * suggested-outfit panel and points the hand at the buy button. When the saved message completes,
 * it hides the hand and watches "Party/PartyIsSetDialog": opening the dialog moves the hand there,
 * and closing it ends the step.
 */
using System.Linq;
using UnityEngine;
using System;

namespace TabTale.CityGirl
{
    public class TutorialPartyOutfitCommand : TutorialStepCommand
    {
        [Inject]
        public OutfitPackConfigModel suggestedOutfitModel { get; set; }

        [Inject]
        public PartyCreateService partyService { get; set; }

        [Inject]
        public ShowSuggestedOutfitSignal showSuggestedOutfitSignal { get; set; }

        [Inject]
        public PartyOutfitSavedMsgCompleteSignal partyOutfitSavedMsgCompleteSignal { get; set; }

        [Inject]
        public SuggestedOutfitPanelVisibleSignal suggestedOutfitPanelVisibleSignal { get; set; }

        [Inject]
        public FinishPartyOutfitSignal finishPartyOutfitSignal { get; set; }

        [Inject]
        public ModalOpenedSignal modalOpenedSignal { get; set; }

        [Inject]
        public ModalClosedSignal modalClosedSignal { get; set; }

        [Inject]
        public PartyCreateService partyCreateService { get; set; }

        [Inject]
        public PartyInvitationSharedModel partyInvitationSharedModel { get; set; }

        [Inject]
        public ForceEndCurrentTutorialSignal forceEndCurrentTutorialSignal { get; set; }

        OutfitPackConfigData _outfitPackConfigData;

        public TutorialPartyOutfitCommand() : base()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();

            // This exits before any listener or tween is set up, so cleanup leaves nothing
            // pending.
            if (tutorialStateModel.IsPartyTutorialActive && partyInvitationSharedModel.GetOwnedParties().Count() > 0)
            {
                forceEndCurrentTutorialSignal.Dispatch();
                Cleanup();
                return;
            }

            if (!partyCreateService.IsSetupComplete())
            {
                partyCreateService.CreateDefaultParty();
            }

            // Attached before the panel is shown so the saved-message completion cannot be missed.
            partyOutfitSavedMsgCompleteSignal.AddListener(OnCloseSuggestedOutfitPanel);

            _outfitPackConfigData = suggestedOutfitModel.SelectPackForTutorial();
            // The pack is also kept in _outfitPackConfigData, because ShowSuggestedOutfit
            // dispatches it after the 1-second delay.
            partyService.suggestedOutfitData = _outfitPackConfigData;

            LeanTween.delayedCall(_handManager.gameObject, 1f, ShowSuggestedOutfit);
        }

        void ShowSuggestedOutfit()
        {
            suggestedOutfitPanelVisibleSignal.AddListener(OnPanelVisible);
            showSuggestedOutfitSignal.Dispatch(_outfitPackConfigData, false);
            // The hand can be shown twice. If the panel reports visible at 1.2 s, OnPanelVisible
            // shows it at 1.7 s and this call shows it again at about 3 s.
            LeanTween.delayedCall(_handManager.gameObject, 2, () => { ShowHand(TutorialHand.Location.BuyButton); });
        }

        void OnPanelVisible()
        {
            LeanTween.delayedCall(_handManager.gameObject, 0.5f, () => { ShowHand(TutorialHand.Location.BuyButton); });
        }

        void OnCloseSuggestedOutfitPanel()
        {
            if (_handManager != null)
            {
                // Drops any pending delayed ShowHand so the hand is not re-shown after being
                // hidden.
                LeanTween.cancel(_handManager.gameObject);
            }
            HideActiveHand();
            partyOutfitSavedMsgCompleteSignal.RemoveListener(OnCloseSuggestedOutfitPanel);
            // Dialog listeners are attached before FinishPartyOutfitSignal is dispatched, so a
            // dialog opened in response is still caught.
            modalOpenedSignal.AddListener(OnModalOpen);
            modalClosedSignal.AddListener(OnModalClosed);
            finishPartyOutfitSignal.Dispatch();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            // Removes every listener this command may have added, whether or not each one was
            // attached.
            suggestedOutfitPanelVisibleSignal.RemoveListener(OnPanelVisible);
            partyOutfitSavedMsgCompleteSignal.RemoveListener(OnCloseSuggestedOutfitPanel);
            modalOpenedSignal.RemoveListener(OnModalOpen);
            modalClosedSignal.RemoveListener(OnModalClosed);
        }


        void OnModalOpen(string id)
        {
            if (id == "Party/PartyIsSetDialog")
            {
                ShowHand(TutorialHand.Location.CreatePartySetDialog);
            }
        }

        void OnModalClosed(string id)
        {
            if (id == "Party/PartyIsSetDialog")
            {
                HideActiveHand();
                ExecuteFinalStep();
            }
        }
    }
}
