/*
 * Runs the party-creation tutorial step as a small stage machine. DoExecute subscribes to the
 * phone-open, party-phase and modal-closed signals and picks the first action from the step's
 * target. Each signal handler calls SetStage, which stores the stage in _stage and lets
 * HandleStage show the matching hand, tooltip or button locks. Stages move from Theme to Catering
 * to DressCode as creation phases arrive. ExecuteFinalStep runs after the dress code is chosen or
 * when the party-set dialog closes. RemoveListeners detaches the three signals, and Cleanup hides
 * the tooltip before base cleanup.
 */
using System.Linq;

using UnityEngine;
using TabTale;

namespace TabTale.CityGirl
{
    public class TutorialPartyWizardCommand : TutorialStepCommand
    {
        #region Injects

        [Inject]
        public PhoneOpenCompleteSignal phoneOpenCompleteSignal { get; set; }

        [Inject]
        public PartyService partyService { get; set; }

        [Inject]
        public PartyCreatePhaseSignal partyCreatePhaseSignal { get; set; }
        
        [Inject]
        public FinishPartyOutfitSignal finishPartyOutfitSignal { get; set; }

        [Inject]
        public ModalClosedSignal modalClosedSignal { get; set; }

        #endregion Injects

        /// <summary>
        /// Current stage name. HandleStage reads it, so it must be assigned first, which SetStage
        /// does.
        /// </summary>
        private string _stage;
        /// <summary>
        /// Invite button found in the Invite stage, kept so its click handler and tutorial hand can
        /// be removed later.
        /// </summary>
        private InviteRandomGuestsButton _inviteRandomGuestsButton;

        public override void DoExecute()
        {
            base.DoExecute();

            // Listeners are added before the target is checked, so later phone and party signals
            // reach this step whichever target runs.
            partyCreatePhaseSignal.AddListener(OnPartyCreationPhase);
            modalClosedSignal.AddListener(OnModalClosed);
            phoneOpenCompleteSignal.AddListener(OnPhoneOpen);

            switch (tutorialStepData.target)
            {
                case "ShowHandOnPhone":
                    SetStage("ShowHandOnPhone");
                    break;
                // No stage is set here for the Invite target, because the Invite stage starts when
                // the phone finishes opening. If the current party has no theme yet, a default
                // party is created before dispatching.
                case "Invite":
                    if (partyService.PartyData.theme.IsNullOrEmpty())
                    {
                        partyService.CreateDefaultParty(true);
                    }
                    finishPartyOutfitSignal.Dispatch();
                    break;
            }
        }

        private void SetStage(string stage)
        {
            _stage = stage;
            HandleStage();
        }

        private void HandleStage()
        {
            switch (_stage)
            {
                case "ShowHandOnPhone":
                    ShowHand(TutorialHand.Location.MiniPhone);
                    break;
                case "ShowPartyPlanner":
                    ShowHand(TutorialHand.Location.PhonePartyPlanner);
                    DisablePhoneMainMenuButtons();
                    ShowTooltip();
                    break;
                case "Theme":
                case "Catering":
                case "DressCode":
                    ShowTooltip();
                    ShowHand(TutorialHand.Location.PhoneChooseThemeHand);
                    break;
                case "Invite":
                    // If no invite button exists, only the tooltip is shown and no click can
                    // advance the stage.
                    _inviteRandomGuestsButton = GameObject.FindObjectOfType<InviteRandomGuestsButton>();
                    if (_inviteRandomGuestsButton != null)
                    {
                        _inviteRandomGuestsButton.OnClickEvent += HandleOnClickInviteRandomEvent;
                    }
                    ShowTooltip();
                    if (_inviteRandomGuestsButton != null)
                    {
                        _inviteRandomGuestsButton.ToggleTutorialHand(true);
                    }
                    break;
                case "InviteCreate":
                    ShowHand(TutorialHand.Location.PhoneCreatePartyHand);
                    HideTooltip();
                    break;
            }
        }

        private void HandleOnClickInviteRandomEvent()
        {
            _inviteRandomGuestsButton.ToggleTutorialHand(false);
            // Unsubscribing makes this run once, so repeated clicks do not re-enter the
            // InviteCreate stage.
            _inviteRandomGuestsButton.OnClickEvent -= HandleOnClickInviteRandomEvent;
            SetStage("InviteCreate");
        }
        
        private void DisablePhoneMainMenuButtons()
        {
            // Locks every phone menu button except the planner, which is unlocked even if the
            // party service would not allow planning.
            var menuButtons = GameObject.FindObjectsOfType<PhoneMenuButtonView>();
            menuButtons.ToList().ForEach(menuButton =>
                                         {
                                             if (menuButton is PhonePlannerButtonView)
                                             {
                                                 menuButton.ToggleLock(false);
                                             }
                                             else
                                             {
                                                 menuButton.ToggleLock(true);
                                             }
                                         });
        }

        private void OnPhoneOpen()
        {
            // Only the first phone-open signal during this step is handled.
            phoneOpenCompleteSignal.RemoveListener(OnPhoneOpen);
            var phoneModalView = GameObject.FindObjectOfType<PhoneModalView>();
            // Hides the phone's close button before the stage hand is shown.
            phoneModalView.HideCloseButton();
            // Targets other than Invite continue at the party planner button; Invite goes straight
            // to the invite stage.
            if (tutorialStepData.target != "Invite")
            {
                SetStage("ShowPartyPlanner");
            }
            else
            {
                SetStage("Invite");
            }
        }

        private void OnPartyCreationPhase(PartyCreationPhase phase)
        {
            switch (phase)
            {
                case PartyCreationPhase.Start:
                    SetStage("Theme");
                    break;
                case PartyCreationPhase.ThemeSelected:
                    SetStage("Catering");
                    break;
                case PartyCreationPhase.CateringSelected:
                    SetStage("DressCode");
                    break;
                case PartyCreationPhase.DresscodeSelected:
                    ExecuteFinalStep();
                    break;
                // InviteDone changes nothing; the step instead ends when the party-set dialog
                // closes.
                case PartyCreationPhase.InviteDone:
                    break;
            }
        }

        private void OnModalClosed(string modalId)
        {
            // Only the party-set dialog ends the step, and other modal ids are ignored.
            if (modalId == "Party/PartyIsSetDialog")
            {
                ExecuteFinalStep();
            }
        }
        
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            partyCreatePhaseSignal.RemoveListener(OnPartyCreationPhase);
            phoneOpenCompleteSignal.RemoveListener(OnPhoneOpen);
            modalClosedSignal.RemoveListener(OnModalClosed);
        }
        
        public override void Cleanup()
        {
            // Hides any tooltip left by the planner, Theme, Catering, DressCode or Invite stages
            // before base cleanup.
            HideTooltip();
            base.Cleanup();
        }
    }
}
