/*
 * Runs the party wizard, accepts invitations and cancels parties, all on one shared PartyData and
 * outfit list. The wizard picks theme, catering and dress code, then the outfit stage fills the
 * selected outfit. PartyOutfitSelected stamps owner and due date and sends the party as JSON
 * through a ConnectionHandler coroutine. The response handler stores the server's party id,
 * creates and accepts the invitation, and dispatches the creation signals. Init must run before
 * any send because it builds the connection handler. Cancel paths refund the chosen features and
 * any extra-event payment before resetting the wizard state.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class PartyCreateService
    {
        /// <summary>
        /// PlayerPrefs key for the local player id; lookups fall back to "0" when it is absent.
        /// </summary>
        private string keyPlayerId = "playerId";
        /// <summary>
        /// JSON key that HandleCompletePartySettingResponse reads the server-assigned party id
        /// from.
        /// </summary>
        private string keyPartyId = "id";
        private ICoroutineFactory _coroutineFactory;
        private ConnectionHandler _connectionHandler;
        protected int _loggerModule;
        /// <summary>
        /// Hours (or minutes in debug mode) until the due date; Init overwrites this default of 6
        /// with "PartyAttendingTime", which becomes 0 when that parameter is missing.
        /// </summary>
        private int _attendingTime = 6;
        /// <summary>
        /// Outfit the player will wear at the party; it is refilled by StartOutfitStage,
        /// UpdateOutfitAndClose and AcceptPartyInvitationStart.
        /// </summary>
        private List<OutfitItemData> _selectedOutfit = new List<OutfitItemData>();
        private bool _isPartyWizardActive = false;
        private bool _isWaitingForOutfit = false;
        private bool _isPartyApproved = false;
        /// <summary>
        /// Set outside this class; when true, RefundExtraEventCosts refunds the extra-event cost on
        /// cancel.
        /// </summary>
        public bool didPayForExtraEvent = false;
        /// <summary>
        /// Zero means there is no pending reward; any other id is retrieved and then reset to zero
        /// on refund.
        /// </summary>
        public int extraEventPendingRewardId = 0;
        public bool didBuySuggestedOutfit = false;
        public OutfitPackConfigData suggestedOutfitData;

        [Inject]
        public DAL dal { get; set; }

        [Inject]
        public ModelSyncService modelSync { get; set; }

        [Inject]
        public PendingRewardsStateModel pendingRewardsStateModel { get; set; }

        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

        [Inject]
        public OpenClosetSignal openClosetSignal { get; set; }

        [Inject]
        public EventFeatureConfigModel eventFeatureConfigModel { get; set; }

        [Inject]
        public OutfitStateModel outfitStateModel { get; set; }

        [Inject]
        public MakeupStateModel makeupStateModel { get; set; }

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        [Inject]
        public MissionStateModel missionStateModel { get; set; }

        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        [Inject]
        public PartyInvitationSharedModel partyInvitationSharedModel { get; set; }

        [Inject]
        public ServerTimeService serverTime { get; set; }

        [Inject]
        public PartyCreationDoneSignal partyCreationDoneSignal { get; set; }

        [Inject]
        public EventFeatureStateModel eventFeatureStateModel { get; set; }

        [Inject]
        public PartyCanceledSignal partyCanceledSignal { get; set; }

        [Inject]
        public PartyCreatedSignal partyCreatePhaseSignal { get; set; }

        [Inject]
        public RespondToPartyInviteSignal respondToPartyInviteSignal { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        [Inject]
        public ModelSyncService modelSyncService { get; set; }

        [Inject]
        public InnerPopUpHideHudElementsSignal hideHudElementsSignal { get; set; }

        [Inject]
        public TogglePartyButtonSignal toggleButtonSignal { get; set; }

        public bool IsPartyWizardActive
        {
            get
            {
                return _isPartyWizardActive;
            }
        }

        public bool IsWaitingForOutfit
        {
            get { return _isWaitingForOutfit; }
            set { _isWaitingForOutfit = value; }
        }

        public bool IsPartyApproved
        {
            get { return _isPartyApproved; }
            set { _isPartyApproved = value; }
        }

        private PartyData _partyData;

        /// <summary>
        /// Lazily creates the party with the "MaxInvitesPerParty" limit (default 6). The Refund
        /// methods and PartyOutfitSelected read _partyData directly, so this getter or
        /// AcceptPartyInvitationStart must have run first.
        /// </summary>
        public PartyData PartyData
        {
            get
            {
                if(_partyData == null)
                {
                    _partyData = new PartyData(generalParameterConfigModel.GetInt("MaxInvitesPerParty", 6));
                }

                return _partyData; 
            }
        }

        /// <summary>
        /// True only when all three feature ids are non-empty and the guest step has been marked
        /// done.
        /// </summary>
        public bool IsSetupComplete()
        {
            if (!PartyData.theme.IsNullOrEmpty() && !PartyData.catering.IsNullOrEmpty() && !PartyData.dressCode.IsNullOrEmpty() && isGuestSelectionStepDone == true)
                return true;
            return false;
        }

        /// <summary>
        /// Set by CreateDefaultParty and cleared by ResetParty; HasGuests returns it directly.
        /// </summary>
        public bool isGuestSelectionStepDone = false;

        /// <summary>
        /// Picks the first feature of each category, invites random guests and marks the guest step
        /// done, so IsSetupComplete becomes true in one call.
        /// </summary>
        public void CreateDefaultParty()
        {
            StartPlanning();
            PartyData.theme = eventFeatureStateModel.GetFeatures("Theme").FirstOrDefault().id;
            PartyData.catering = eventFeatureStateModel.GetFeatures("Catering").FirstOrDefault().id;
            PartyData.dressCode = eventFeatureStateModel.GetFeatures("DressCode").FirstOrDefault().id;
            PartyData.InviteRandomGuests();
            _isWaitingForOutfit = true;
            isGuestSelectionStepDone = true;
        }

        public void StartPlanning()
        {
            _isPartyWizardActive = true;
        }

        /// <summary>
        /// Always returns two entries, Cash then Diamonds, holding the summed costs of the chosen
        /// features. For example, a theme costing Cash 100 and catering costing Cash 50 plus
        /// Diamonds 5 gives [Cash 150, Diamonds 5]. With nothing chosen, both values are 0.
        /// </summary>
        public List<CostData> GetPartyTotalCosts()
        {
            CostData cash, diamond;
            cash = new CostData() { type = "Cash" };
            diamond = new CostData() { type = "Diamonds" };
            List<CostData> ans = new List<CostData>();
            if (PartyData == null)
            {
                return ans;
            }
            if (!PartyData.theme.IsNullOrEmpty())
            {
                // Finds the feature whose id matches the selection and takes its config costs; a
                // null cost list is skipped.
                var t = eventFeatureStateModel.GetFeatures("Theme").FirstOrDefault(new Func<EventFeatureData, bool>(x => x.id == _partyData.theme)).GetConfig().costs;
                if (t != null)
                    ans.AddRange(t);
            }
            if (!PartyData.catering.IsNullOrEmpty())
            {
                var c = eventFeatureStateModel.GetFeatures("Catering").FirstOrDefault(new Func<EventFeatureData, bool>(x => x.id == _partyData.catering)).GetConfig().costs;
                if (c != null)
                    ans.AddRange(c);
            }
            if (!PartyData.dressCode.IsNullOrEmpty())
            {
                var d = eventFeatureStateModel.GetFeatures("DressCode").FirstOrDefault(new Func<EventFeatureData, bool>(x => x.id == _partyData.dressCode)).GetConfig().costs;
                if (d != null)
                    ans.AddRange(d);
            }
            // Only the "Cash" and "Diamonds" types are summed, and costs of any other type are
            // dropped when the list is cleared.
            cash.value = ans.Where(new Func<CostData, bool>(x => x.type == "Cash")).Sum(new Func<CostData, int>(y => y.value));
            diamond.value = ans.Where(new Func<CostData, bool>(x => x.type == "Diamonds")).Sum(new Func<CostData, int>(y => y.value));
            ans.Clear();
            ans.Add(cash);
            ans.Add(diamond);
            return ans;
        }

        public bool HasTheme()
        {
            return (_partyData != null) && (!string.IsNullOrEmpty(_partyData.theme));
        }

        public bool HasGuests()
        {
            return isGuestSelectionStepDone;
        }

        public bool HasCatering()
        {
            return (_partyData != null) && (!string.IsNullOrEmpty(_partyData.catering));
        }

        public bool HasDresscode()
        {
            return (_partyData != null) && (!string.IsNullOrEmpty(_partyData.dressCode));
        }

        /// <summary>
        /// Runs after injection, so dal and generalParameterConfigModel are available to build the
        /// connection handler and read the attending time.
        /// </summary>
        [PostConstruct]
        public void Init()
        {
            _coroutineFactory = GameApplication.Instance.CoroutineFactory;
            _connectionHandler = new ConnectionHandler();
            _connectionHandler.Init(dal, _coroutineFactory);

            _loggerModule = Logger.RegisterModule(this.GetType().Name);
            _attendingTime = generalParameterConfigModel.GetInt("PartyAttendingTime", 0);
        }

        /// <summary>
        /// Clears the party data, outfit list, guest flag, wizard flag and purchase flags. It
        /// leaves _isWaitingForOutfit, _isPartyApproved and suggestedOutfitData unchanged.
        /// </summary>
        public void ResetParty()
        {
            PartyData.Reset();
            if (_selectedOutfit != null)
            {
                _selectedOutfit.Clear();
            }
            isGuestSelectionStepDone = false;
            _isPartyWizardActive = false;
            didPayForExtraEvent = false;
            didBuySuggestedOutfit = false;
        }

        public string GetPlayerID()
        {
            return PlayerPrefs.GetValue(keyPlayerId, "0");
        }

        /// <summary>
        /// Begins outfit selection in the outfit model and takes its current items as the party
        /// outfit.
        /// </summary>
        public void StartOutfitStage()
        {
            _isWaitingForOutfit = true;
            outfitStateModel.StartPartyOutfitSelection();

            _selectedOutfit = outfitStateModel.GetState().items;
        }

        /// <summary>
        /// Keeps the wizard active and waits for an outfit; the closet is opened unless the
        /// "CreateParty" tutorial is running.
        /// </summary>
        public void CompletePartySetting()
        {
            _isPartyWizardActive = true;
            _isWaitingForOutfit = true;
            if (!tutorialStateModel.IsTutorialInProgress("CreateParty"))
                openClosetSignal.Dispatch();
        }

        /// <summary>
        /// Order matters here: the owner and placeholder id are set before AddOwner, and the due
        /// date is set before the party is serialized to JSON for the request.
        /// </summary>
        public void PartyOutfitSelected()
        {
            IsPartyApproved = true;
            SetPartyOwner();

            // Each makeup item is cloned into a separate list that is stored with the owner.
            var PlayerMakeups = makeupStateModel.GetState().items.Select(item => item.Clone()).ToList();

            PlayerStateData playerStateData = playerStateModel.GetState();

            _partyData.AddOwner(playerStateData.level, playerStateData.followers, playerStateData.name, _selectedOutfit, PlayerMakeups);

            SetPartyDueDate();

            _coroutineFactory.StartCoroutine(() => CompletePartySettingCoro(_partyData.id, LitJson.JsonMapper.ToJson(_partyData)));
        }

        private void SetPartyOwner()
        {
            var id = PlayerPrefs.GetValue(keyPlayerId, "0");
            _partyData.ownerId = id;
            _partyData.ownerName = playerStateModel.GetState().name;

            // Placeholder id "0" stays until the server response supplies the real id.
            _partyData.id = "0";
        }

        /// <summary>
        /// The delta is 1 during the "CreateParty" tutorial and _attendingTime otherwise. With an
        /// attending time of 6, the due date is now plus 6 hours, or plus 6 minutes when
        /// "DebugPartyByMinutes" is 1. It is stored as a server-format string.
        /// </summary>
        private void SetPartyDueDate()
        {
            DateTime dt = serverTime.GetLocalTime();
            int delta = tutorialStateModel.GetActiveTutorialName() == "CreateParty" ? 1 : _attendingTime;
            if (PlayerPrefs.GetValue("DebugPartyByMinutes", 0) == 1)
            {
                dt = dt.AddMinutes(delta);
            }
            else
            {
                dt = dt.AddHours(delta);
            }
            _partyData.dueDate = serverTime.ToServerString(dt);
        }

        /// <summary>
        /// Wraps SendRequest in a coroutine; the result arrives in
        /// HandleCompletePartySettingResponse.
        /// </summary>
        IEnumerator CompletePartySettingCoro(string partyId, string partyData)
        {
            yield return _coroutineFactory.StartCoroutine(() => _connectionHandler.SendRequest(ConnectionHandler.RequestType.PartyData, HandleCompletePartySettingResponse, partyId, partyData));
        }

        private void HandleCompletePartySettingResponse(ConnectionHandler.RequestResult result, string response)
        {
			// HUD elements are shown and the party button is re-enabled before the result is
			// checked, so this also happens when the request fails.
			hideHudElementsSignal.Dispatch(false, "PartyWizard");
			toggleButtonSignal.Dispatch(true);

            // On failure, error handling goes to the model sync service, and the wizard flag and
            // outfit stay as they were.
            if (result != ConnectionHandler.RequestResult.Ok)
            {
                modelSync.HandleErrorResponse(ConnectionHandler.RequestType.PartyData, result, response);
                return;
            }

            var jdata = LitJson.JsonMapper.ToObject(response);

            // A successful response without an id is only logged, and none of the creation steps
            // below run.
            if (!jdata.Keys.Contains(keyPartyId))
            {
                Logger.LogError(_loggerModule, "HandleCreatePartyResponse got no partyId in response!");
                return;
            }

            // Replaces the placeholder "0" with the id the server assigned.
            _partyData.id = (string)jdata[keyPartyId];

            // The owner creates the invitation and then accepts it with the chosen outfit, in that
            // order.
            partyInvitationSharedModel.CreateInvitation(_partyData);
            partyInvitationSharedModel.AcceptInvitation(_partyData.id, _selectedOutfit);

            currencyStateModel.ClearPartyRefunds();
            _isPartyWizardActive = false;

            // PartyCreated is dispatched before the outfit is cleared and the mission updated; the
            // creation-done signal comes last.
            partyCreatePhaseSignal.Dispatch(_partyData);
            _selectedOutfit.Clear();
            missionStateModel.UpdateCreateParty();
            partyCreationDoneSignal.Dispatch(_partyData);

            // When TestAndSetFlag returns false, a flag named with this party's id is set on the
            // player state.
            if (!playerStateModel.TestAndSetFlag("FirstParty"))
            {
                playerStateModel.SetFlag("FirstParty_" + _partyData.id);
            }
        }

        /// <summary>
        /// Records whether a suggested outfit pack was bought. It then takes the outfit either from
        /// that pack's items or from the current outfit state, before returning the outfit model to
        /// its current state.
        /// </summary>
        public void UpdateOutfitAndClose(OutfitPackConfigData suggestion = null)
        {
            if(suggestion != null)
            {
                didBuySuggestedOutfit = true;
                suggestedOutfitData = suggestion;
            }
            else
            {
                didBuySuggestedOutfit = false;
                suggestedOutfitData = null;
            }
            if(suggestion != null)
            {
                _selectedOutfit = suggestion.itemsInfo.Select(item => new OutfitItemData(item)).ToList();
            }
            else
            {
                _selectedOutfit = outfitStateModel.GetState().items;
            }
            outfitStateModel.BackToCurrent();
            _isWaitingForOutfit = false;
        }

        /// <summary>
        /// No-op when no theme is chosen. Otherwise the theme's config costs are refunded, and a
        /// null config is skipped; RefundCatering and RefundDressCode follow the same pattern.
        /// </summary>
        public void RefundTheme()
        {
            if (_partyData.theme.IsNullOrEmpty())
            {
                return;
            }
            EventFeatureConfigData theme = eventFeatureConfigModel.GetConfig(_partyData.theme, true);
            if (theme != null)
            {
                currencyStateModel.RefundPartyCosts(theme.costs);
            }
        }

        public void RefundCatering()
        {
            if (_partyData.catering.IsNullOrEmpty())
            {
                return;
            }
            EventFeatureConfigData catering = eventFeatureConfigModel.GetConfig(_partyData.catering, true);
            if (catering != null)
            {
                currencyStateModel.RefundPartyCosts(catering.costs);
            }
        }

        public void RefundDressCode()
        {
            if (_partyData.dressCode.IsNullOrEmpty())
            {
                return;
            }
            EventFeatureConfigData dressCode = eventFeatureConfigModel.GetConfig(_partyData.dressCode, true);
            if (dressCode != null)
            {
                currencyStateModel.RefundPartyCosts(dressCode.costs);
            }
        }

        /// <summary>
        /// Refunds the extra-event cost when it was paid and retrieves the pending reward. It
        /// zeroes the reward id so a second call does nothing for the reward.
        /// </summary>
        void RefundExtraEventCosts()
        {
            Debug.Log("RefundExtraEventCosts : didPayForExtraEvent=" + didPayForExtraEvent);
            if (didPayForExtraEvent)
            {
                currencyStateModel.RefundPartyCosts(eventFeatureStateModel.GetExtraEventCost());
            }

            if(extraEventPendingRewardId != 0)
            {
                pendingRewardsStateModel.RetrieveReward(extraEventPendingRewardId);
                extraEventPendingRewardId = 0;
            }
        }

        /// <summary>
        /// Retrieves and clears the pending extra-event reward without refunding any currency.
        /// </summary>
        public void RemoveExtraEventRefund()
        {
            if(extraEventPendingRewardId != 0)
            {
                pendingRewardsStateModel.RetrieveReward(extraEventPendingRewardId);
                extraEventPendingRewardId = 0;
            }
        }

        /// <summary>
        /// Refunds only the extra-event costs, not the theme, catering or dress code, before
        /// resetting and signalling the cancel.
        /// </summary>
        public void CancelPartySetup()
        {
            RefundExtraEventCosts();
            ResetParty();
            partyCanceledSignal.Dispatch();
        }

        /// <summary>
        /// The HUD is restored even when there is no party, and the method then returns early
        /// without dispatching the cancel signal.
        /// </summary>
        public void CancelParty()
        {
            hideHudElementsSignal.Dispatch(false, "PartyWizard");
            if (_partyData == null) return;

            RefundTheme();
            RefundCatering();
            RefundDressCode();
            RefundExtraEventCosts();

            ResetParty();

            // Besides repeating flags ResetParty already clears, this also drops the suggested
            // outfit data.
            _isPartyWizardActive = false;
            didPayForExtraEvent = false;
            didBuySuggestedOutfit = false;
            suggestedOutfitData = null;

            partyCanceledSignal.Dispatch();
        }

        /// <summary>
        /// Invitee path: dresses the player in cloned default items, fills the party from the
        /// shared invitation, and reports acceptance. A new PartyData here uses a default limit of
        /// 8, while the getter uses 6.
        /// </summary>
        public void AcceptPartyInvitationStart(string partyId)
        {
			hideHudElementsSignal.Dispatch(true, "Party");
            _isWaitingForOutfit = true;
            _selectedOutfit.Clear();
            foreach (var item in outfitStateModel.GetState().defaultItems)
                _selectedOutfit.Add(item.Clone());
            if (_partyData == null)
            {
                _partyData = new PartyData(generalParameterConfigModel.GetInt("MaxInvitesPerParty", 8));
            }

            _partyData.id = partyId;

            PartyInvitationSharedData invitation = partyInvitationSharedModel.GetSharedItem(partyId);

            _partyData.theme = invitation.theme;
            _partyData.catering = invitation.catering;
            _partyData.dressCode = invitation.dressCode;

            respondToPartyInviteSignal.Dispatch(partyId, true);
        }

        public void AcceptPartyInvitationEnd()
        {
            // A failed accept is only logged as a warning, and the rest of the flow still runs.
            if (!partyInvitationSharedModel.AcceptInvitation(_partyData.id, _selectedOutfit))
            {
                Logger.LogWarning("AcceptPartyInvitationEnd : Could not accept invite to party with id " + _partyData.id);
            }
            _isWaitingForOutfit = false;
            _selectedOutfit.Clear();

            // Make sure that the changes to the state model will get synced before showing the party.
            modelSyncService.ForceImmediateSync();

            partyCreationDoneSignal.Dispatch(this.PartyData);
			hideHudElementsSignal.Dispatch(false, "Party");
        }

        /// <summary>
        /// Declines in the shared model, signals the refusal, and forces an immediate sync.
        /// </summary>
        public void DeclinePartyInvitation(string partyId)
        {
            partyInvitationSharedModel.DeclineInvitation(partyId);

            respondToPartyInviteSignal.Dispatch(partyId, false);

            // Make sure that the changes to the state model will get synced immediately.
            modelSyncService.ForceImmediateSync();
        }
    }
}
