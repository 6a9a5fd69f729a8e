/*
 * Sends the player into a party or explains why they can't go. An expired invitation is handled
 * locally: the party is marked attended, a dialog is shown and the response signal reports false.
 * Otherwise the command stays alive, shows a loading dialog and waits for the party service to
 * answer through the data-received signal. When the data arrives, missing data or a party with no
 * guests marks the party attended, refunds its costs, reports false and shows a dialog. A valid
 * party closes the phone and stores the makeup. It then switches to the party scene and applies
 * the player's own outfit from the guest list.
 */
using TabTale;
using TabTale.SceneManager;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class GotoPartyCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public string partyId {get;set;}
        [Inject]
        public PartyInvitationSharedModel partyInvitationModel {get;set;}
        [Inject]
        public PartyService partyService {get;set;}
        [Inject]
        public ISceneManager sceneManager { get; set; }
        [Inject]
        public PhoneCloseSignal phoneCloseSignal { get; set; }

        [Inject]
        public IGeneralDialogService generalDialog { get; set; }

        [Inject]
        public TextConfigModel textConfigModel { get; set; }

        [Inject]
        public OutfitStateModel outfitStateModel { get; set; }

        [Inject]
        public MakeupStateModel makeupStateModel { get; set; }

        [Inject]
        public PartyDataReceivedSignal dataReceived { get; set; }

        [Inject]
        public GotoPartySignalResponse gotoPartySignalResponse { get; set; }

        [Inject]
        public ToggleLoadingDialogSignal toggleLoadingDialogSignal { get; set; }


        public override void Execute()
        {
            // While a party load is already in progress the command returns at once and dispatches
            // no response, so repeated taps don't start overlapping requests.
            if(partyService.IsLoadingParty) return;

            // The expired case never contacts the service and, unlike the null-data case below,
            // refunds nothing.
            if(IsPartyExpired(partyId))
            {
                partyInvitationModel.MarkPartyAttended(partyId);
                ShowPartyExpiredDialog();
                gotoPartySignalResponse.Dispatch(false);
                return;
            }

            // Retain keeps the command alive after Execute returns, so the callback can still run.
            // The listener is attached before RequestPartyData, so a reply delivered during that
            // call is still caught.
            Retain();
            dataReceived.AddListener(OnPartyDataReceived);
            toggleLoadingDialogSignal.Dispatch(new ToggleDialogData(true, false));
            partyService.RequestPartyData(partyId);
        }

        private void OnPartyDataReceived(PartyData partyData)
        {
            toggleLoadingDialogSignal.Dispatch(new ToggleDialogData(false, true));
            // Release balances the Retain in Execute. Removing the listener means later party-data
            // dispatches don't reach this finished command.
            Release();
            dataReceived.RemoveListener(OnPartyDataReceived);
            // Null data is treated like an expired party, but here the party costs are refunded
            // first.
            if(partyData == null)
            {
                partyInvitationModel.MarkPartyAttended(partyId);
                RefundPartyCosts();
                gotoPartySignalResponse.Dispatch(false);
                ShowPartyExpiredDialog();
            }
            else
            {
                if(partyData.NoOneCame())
                {
                    partyInvitationModel.MarkPartyAttended(partyId);
                    RefundPartyCosts();
                    gotoPartySignalResponse.Dispatch(false);
                    ShowNotEnoughGuestsDialog();
                }
                else
                {
                    // The phone is closed and the makeup stored before the scene switch, so both
                    // happen while the current scene is still loaded.
                    phoneCloseSignal.Dispatch();
                    makeupStateModel.RememberMakeupOnEnterParty();
                    sceneManager.SwitchScene("HomeParty");
                    // The stored player id defaults to "0". If no guest has that id, the outfit
                    // state is left unchanged.
                    var playerID = PlayerPrefs.GetValue("playerId", "0");
                    var me = partyData.guests.Find(g => g.guestId == playerID);
                    if(me != null)
                    {
                        outfitStateModel.SetOutfitOnEnterParty(me.outfitItems);
                    }
                }
            }
        }

        /// <summary>
        /// Refunds the catering, theme and dress-code costs. This runs only when fetched data shows
        /// the party can't be entered.
        /// </summary>
        private void RefundPartyCosts()
        {
            partyService.RefundCatering();
            partyService.RefundTheme();
            partyService.RefundDressCode();
        }

        private void ShowPartyExpiredDialog()
        {
            GeneralDialogData dialogData = new GeneralDialogData();
            dialogData.title = textConfigModel.GetText("PartyExpiredTitle","Error");
            dialogData.message = textConfigModel.GetText("PartyExpiredMessage","Party Expired!");
            generalDialog.Show(dialogData, true, false);
        }

        private void ShowNotEnoughGuestsDialog()
        {
            GeneralDialogData dialogData = new GeneralDialogData();
            dialogData.title = textConfigModel.GetText("NoPartyGuestsTitle","Error");
            dialogData.message = textConfigModel.GetText("NoPartyGuestsMessage","Party Expired!");
            generalDialog.Show(dialogData, true, false);
        }

        private bool IsPartyExpired( string partyId)
        {
            return partyInvitationModel.IsPartyExpired(partyId);
        }

        /// <summary>
        /// Sets a debug preference flag and asks the invitation model to start a party now. The
        /// current party's id is passed only while the service waits for an outfit; otherwise the
        /// id is empty.
        /// </summary>
        private void DebugForceStartParty()
        {
            PlayerPrefs.SetValue("DebugFullParty", 1);
            var partyIdToForceTimerEnd = partyService.IsWaitingForOutfit ? partyService.PartyData.id : string.Empty;
            partyInvitationModel.DebugPartyNow(partyIdToForceTimerEnd);
        }
    }
}
