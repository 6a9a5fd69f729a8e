/*
 * Runs the party feature for both hosts and guests. A host builds a party in the wizard (theme,
 * catering, dress code, outfit), and CompletePartySetting sends it to the server, which returns
 * the id used to create the host's own invitation. Guests go through AcceptPartyInvitationStart
 * and AcceptPartyInvitationEnd, or decline. RequestPartyData loads a party, strips guests that
 * cannot be shown or exceed the invite limit, scores everyone's style, and dispatches the result
 * through dataReceivedSignal, with null meaning failure. Wizard, invitation and loading calls all
 * read and overwrite the same _partyData, _selectedOutfit, _partyScore and _earnedScore, so only
 * one party is held at a time.
 */
#define LOG_ERROR


using strange.extensions.injector.api;

namespace TabTale.CityGirl
{

    using System;
    using System.Globalization;
	using TabTale;
    using System.Collections;
    using System.Collections.Generic;
    using Json = LitJson.JsonData;
    using System.Linq;

    /// <summary>
    /// Holds one party at a time. Scoring parameters are read once in Init, which the injector runs
    /// after all [Inject] properties are set.
    /// </summary>
    public class PartyService
    {
        private ICoroutineFactory _coroutineFactory;
        private ConnectionHandler _connectionHandler;
        protected int _loggerModule;
        private bool _isPartyWizardActive;
        private bool _isWaitingForOutfit;
        private bool _isLoadingParty;
        private bool _isPartyApproved;
        public bool debugOverride = false;
		public bool didPayForExtraEvent = false;
        public bool didBuySuggestedOutfit = false;
        public OutfitPackConfigData suggestedOutfitData = null;
        /// <summary>
        /// Conversation cycle counter: set to 1 when a party loads, raised by ContinueParty, and
        /// passed to the score helpers so each cycle can use its own bar progress values.
        /// </summary>
        private int _countinueCount;   
        private PartyData _partyData;
		private PartyGuestData _partyWinner;
        private System.Random random = new System.Random();

        // all the key we will need to access
        private string keyPlayerId = "playerId";
        private string keyPartyId = "id";

        [Inject]
        public DAL dal { get; set; }

        [Inject]
        public ModelSyncService modelSync { get; set; }

        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

        [Inject]
        public CategoryConfigModel categoryConfigModel { get; set; }

        [Inject]
        public OutfitItemConfigModel outfitItemConfigModel { get; set; }

        [Inject]
        public MakeupItemConfigModel makeupItemConfigModel { get; set; }

		[Inject]
		public EventFeatureConfigModel eventFeatureConfigModel  {get; set; }

        [Inject]
        public LevelConfigModel levelConfigModel { get; set; }

        [Inject]
        public RankConfigModel rankConfigModel { get; set; }

        [Inject]
        public TextConfigModel textConfigModel { get; set; }

        [Inject]
        public SelectionPoolConfigModel selectionPoolConfigModel { get; set; }

        [Inject]
        public RewardConfigModel rewardConfigModel { get; set; }

        [Inject]
        public OutfitStateModel outfitStateModel { get; set; }

        [Inject]
        public MakeupStateModel makeupStateModel { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        [Inject]
        public MissionStateModel missionStateModel { get; set; }

        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        [Inject]
        public RelationSharedModel relationSharedModel { get; set; }

        [Inject]
        public PartyInvitationSharedModel partyInvitationSharedModel { get; set; }

        [Inject]
        public PartyDataReceivedSignal dataReceivedSignal { get; set; }

        [Inject]
        public ContinuePartyResponse continuePartyResponse { get; set; }

        [Inject]
        public ServerTimeService serverTime { get; set; }

        [Inject]
        public PartyCreationDoneSignal partyCreationDoneSignal { get; set; }

		[Inject]
		public EventFeatureStateModel eventFeatureStateModel  {get; set; }

		[Inject]
		public StyleMeterService styleMeterService  {get; set; }

        [Inject]
        public PartyCanceledSignal partyCanceledSignal { get; set; }

        [Inject]
        public RespondToPartyInviteSignal respondToPartyInviteSignal { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        [Inject]
        public OutfitPackConfigModel suggestedOutfitModel { get; set; }

        [Inject]
        public ModelSyncService modelSyncService { get; set; }

        [Inject]
        public ModelSyncReloginStartSignal modelSyncReloginStartSignal { get; set; }
        
		[Inject]
		public InnerPopUpHideHudElementsSignal hideHudElementsSignal {get; set; }

		[Inject]
		public TabTale.SceneManager.ISceneManager ISceneManager {get; set; }

        /// <summary>
        /// Overwritten in Init from "PartyAttendingTime" with a default of 0, so the initial 6 only
        /// applies before Init runs.
        /// </summary>
        private int _attendingTime = 6;
        public bool IsPartyWizardActive
        {
            get { return _isPartyWizardActive; }
        }

        public bool IsWaitingForOutfit
        {
            get {return _isWaitingForOutfit;}
            set {_isWaitingForOutfit = value;}
        }

        public bool IsLoadingParty
        {
            get { return _isLoadingParty; }
        }

        public bool IsPartyApproved
        {
            get { return _isPartyApproved; }
            set { _isPartyApproved = value; }
        }

        /// <summary>
        /// The debug override wins over everything; otherwise planning is blocked while a tutorial
        /// is active in the scene and needs the party tutorial to be finished.
        /// </summary>
        public bool CanPlanEvents
        {
            get
            {
                if (debugOverride)
                {
                    return true;
                }
                else if (tutorialStateModel.IsTutorialActiveInCurrentScene)
                {
                    return false;
                }
                else
                {
                    return tutorialStateModel.HasPartyTutorialFinished;
                }
            }
        }

        public bool CanAcceptInvitations
        {
            // Gift opening is blocked both during the "CreateParty" tutorial and while any
            // tutorial is active in the current scene.
            get
            {
                //while doing party tutorial do not enabled gift opening
                if (tutorialStateModel.IsTutorialInProgress("CreateParty"))
                {
                    return false;
                }
                
                if (tutorialStateModel.IsTutorialActiveInCurrentScene)
                {
                    return false;
                }
                
                return true;
            }
        }
    
        private List<OutfitItemData> _selectedOutfit = new List<OutfitItemData>();

        public int ConversationTopicCycleCount
        {
            get {return _countinueCount;}
        }

        public PartyData PartyData
        {
            // Created lazily with the "MaxInvitesPerParty" limit (default 6 here), so any caller
            // that reads PartyData, such as ResetParty, makes sure _partyData is not null.
            get
            {
                if (_partyData == null)
                {
                    _partyData = new PartyData( generalParameterConfigModel.GetInt("MaxInvitesPerParty", 6) );
                }

                return _partyData;
            }
        }

        private PartyScoreData _partyScore = new PartyScoreData();

        public PartyEarnedScoreData EarnedScore { get { return _earnedScore; } }
        
        public bool IsOutFitSelected
        {
            // True once an outfit list holds at least one item; Clear after completion or
            // acceptance makes this false again.
            get { return _selectedOutfit.Count() > 0; }
        }
    
        public PartyGuestData PartyWinner
        {
            get { return _partyWinner; }
        }

		/// <summary>
		/// Needs a loaded party: PartyWinner is only set by PreparePartyStyleScores and is null
		/// before that, which would throw here.
		/// </summary>
		public bool DidIWin()
		{
			return PartyWinner.guestId == GetPlayerID ();
		}
        public PartyScoreData PartyScore { get { return _partyScore; } }
        private PartyEarnedScoreData _earnedScore = new PartyEarnedScoreData();
        public int MusicProgress { get { return _partyScore.theme; } }
        public int CateringProgress { get { return _partyScore.catering; } }
        public float StyleMeterProgress { get { return _partyScore.styleMeter; } }
        /// <summary>
        /// Progress values depend on the current conversation cycle; after loading, cycle 1 is used
        /// until ContinueParty raises it.
        /// </summary>
        public int GetCorrectAnswerProgress() { return _partyScore.GetCorrectAnswerProgress(_countinueCount); }
        public int GetWrongAnswerProgress() { return _partyScore.GetWrongAnswerProgress(_countinueCount); }

        public void AddWrongAnswerScore() { _earnedScore.AddWrongAnswerScore(_countinueCount); }
        public void AddCorrectAnswerScore() { _earnedScore.AddCorrectAnswerScore(_countinueCount); }
        /// <summary>
        /// Runs after injection. It builds the connection handler, reads every scoring parameter
        /// from config, and subscribes CancelParty to relogin start so a pending wizard party is
        /// refunded and reset on relogin.
        /// </summary>
        [PostConstruct]
        public void Init()
        {
            _coroutineFactory = GameApplication.Instance.CoroutineFactory;
            _connectionHandler = new ConnectionHandler();
            _connectionHandler.Init(dal, _coroutineFactory);

            _loggerModule = Logger.RegisterModule(this.GetType().Name);

            _attendingTime = generalParameterConfigModel.GetInt("PartyAttendingTime", 0);

            _partyScore = new PartyScoreData();
            _partyScore.correctAnswerCycle1 = generalParameterConfigModel.GetInt("PartyCorrectAnswerCycle1BarProgress", 2);
            // Each later cycle falls back to the previous cycle's value, so if only cycle 1 is set
            // to 3, cycles 2 and 3 also give 3.
            _partyScore.correctAnswerCycle2 = generalParameterConfigModel.GetInt("PartyCorrectAnswerCycle2BarProgress", _partyScore.correctAnswerCycle1);
            _partyScore.correctAnswerCycle3 = generalParameterConfigModel.GetInt("PartyCorrectAnswerCycle3BarProgress", _partyScore.correctAnswerCycle2);
            _partyScore.wrongAnswerCycle1 = generalParameterConfigModel.GetInt("PartyWrongAnswerCycle1BarProgress", 0);
            _partyScore.wrongAnswerCycle2 = generalParameterConfigModel.GetInt("PartyWrongAnswerCycle2BarProgress", _partyScore.wrongAnswerCycle1);
            _partyScore.wrongAnswerCycle3 = generalParameterConfigModel.GetInt("PartyWrongAnswerCycle3BarProgress", _partyScore.wrongAnswerCycle2);
            _partyScore.maxStyle = generalParameterConfigModel.GetInt("PartyStyleBarProgress", 20);

            _partyScore.star1Threshold = generalParameterConfigModel.GetInt("PartyStar1Treshold", 25);
            _partyScore.star2Threshold = generalParameterConfigModel.GetInt("PartyStar2Treshold", 50);
            _partyScore.star3Threshold = generalParameterConfigModel.GetInt("PartyStar3Treshold", 75);

            // Parsed with invariant float rules; the R factor is the exponent used in
            // GetStyleReward.
            _partyScore.faceoffPrize_R_factor = float.Parse(generalParameterConfigModel.GetString("PartyFashionPrizeParameter_R_Factor","1.55"), CultureInfo.InvariantCulture);

            _partyScore.star0Text = textConfigModel.GetText("Party0Stars","Good!");
            _partyScore.star1Text = textConfigModel.GetText("Party1Stars","Good!");
            _partyScore.star2Text = textConfigModel.GetText("Party2Stars","Good!");
            _partyScore.star3Text = textConfigModel.GetText("Party3Stars", "Good!");

            // Used as the exponent on the summed nominal style scores in CalculatePartyScore; with
            // 0.5 a sum of 400 gives a style meter of 20.
            _partyScore.partyStyleMarginalContributionFactor = float.Parse(generalParameterConfigModel.GetString("PartyStyleMarginalContributionFactor","0.5"), CultureInfo.InvariantCulture);

            // Created after _partyScore is filled so the earned score is built from the configured
            // values.
            _earnedScore = new PartyEarnedScoreData ( _partyScore );

            modelSyncReloginStartSignal.AddListener(CancelParty);
        }

        public void ResetParty()
        {
            // Going through the PartyData property creates the party on first use, which the later
            // direct _partyData accesses depend on.
            this.PartyData.Reset();

            if (this._selectedOutfit != null)
            {
                this._selectedOutfit.Clear();
            }
        }

        /// <summary>
        /// Entry point of the host wizard: clears any previous party and outfit, then hides HUD
        /// elements under the "PartyWizard" key until the server answers or the party is canceled.
        /// </summary>
        public void StartPartySetting()
        {
            ResetParty();
            _isPartyWizardActive = true;
            hideHudElementsSignal.Dispatch(true, "PartyWizard");
        }

        /// <summary>
        /// Fixed choices for a party built without the wizard UI; with withDefaultOutfit the
        /// tutorial outfit pack becomes the selected outfit and counts as a bought suggestion.
        /// </summary>
        public void CreateDefaultParty(bool withDefaultOutfit)
        {
            StartPartySetting();

            PartyData.theme = "Summer";
            PartyData.catering = "Popcorn";
            PartyData.dressCode = "FreeStyle";

            if (withDefaultOutfit)
            {
                suggestedOutfitData = suggestedOutfitModel.SelectPackForTutorial();
                UpdateOutfitAndClose(suggestedOutfitData);
            }
        }

        public string GetPlayerID()
        {
            return PlayerPrefs.GetValue(keyPlayerId, "0");
        }

        /// <summary>
        /// Puts the outfit model into party selection and takes its current items list as the
        /// selected outfit until UpdateOutfitAndClose replaces it.
        /// </summary>
        public void StartOutfitStage()
        {
            _isWaitingForOutfit = true;
            outfitStateModel.StartPartyOutfitSelection();
            _selectedOutfit = outfitStateModel.GetState().items;
        }

        /// <summary>
        /// Needs StartPartySetting first, because it uses _partyData directly. The owner and due
        /// date are set before serializing, and the one-party purchase flags are cleared, so a
        /// later CancelParty no longer refunds the extra event.
        /// </summary>
        public void CompletePartySetting()
        {
            IsPartyApproved = true;
            SetPartyOwner();

            // Makeup items are cloned so later makeup edits do not alter the party owner's stored
            // look.
            var makeup = makeupStateModel.GetState().items.Select(item => item.Clone()).ToList();
            var player = playerStateModel.GetState();
            _partyData.AddOwner(player.level, player.followers, player.name, _selectedOutfit, makeup);
            SetPartyDueDate();
            
            didPayForExtraEvent = false;
            didBuySuggestedOutfit = false;
            suggestedOutfitData = null;

            // The JSON is taken when the coroutine starts, so it holds the "0" id from
            // SetPartyOwner; the real id only arrives in the response.
            _coroutineFactory.StartCoroutine(() => {
                return CompletePartySettingCoro(_partyData.id, LitJson.JsonMapper.ToJson(_partyData));
            });
        }

        private void SetPartyOwner()
        {
            string playerId = PlayerPrefs.GetValue(keyPlayerId, "0");
            _partyData.ownerId = playerId;
            _partyData.ownerName = playerStateModel.GetState().name;
            // Placeholder id until HandleCompletePartySettingResponse stores the one returned by
            // the server.
            _partyData.id = "0";
        }

        /// <summary>
        /// The party lasts _attendingTime hours, or 1 hour while the "CreateParty" tutorial is
        /// active. With the "DebugPartyByMinutes" pref set to 1 the same number is used as minutes,
        /// so 6 hours become 6 minutes.
        /// </summary>
        private void SetPartyDueDate()
        {
            DateTime dueDate = serverTime.GetLocalTime();
            int hours = tutorialStateModel.GetActiveTutorialName() != "CreateParty" ? _attendingTime : 1;
            if (PlayerPrefs.GetValue("DebugPartyByMinutes", 0) == 1)
            {
                dueDate = dueDate.AddMinutes(hours);
            }
            else
            {
                dueDate = dueDate.AddHours(hours);
            }
            // Stored in server string format so the due date is compared on the server's clock.
            _partyData.dueDate = serverTime.ToServerString(dueDate);
        }

        private IEnumerator CompletePartySettingCoro(string partyId, string partyData)
        {
            yield return _coroutineFactory.StartCoroutine(() => {
                return _connectionHandler.SendRequest(ConnectionHandler.RequestType.PartyData,
                    HandleCompletePartySettingResponse, partyId, partyData);
            });
        }
       
        /// <summary>
        /// The HUD is restored first so it comes back even when the request fails. On success, the
        /// party is registered as an invitation, the host accepts it with the selected outfit,
        /// refunds are cleared, and the wizard state is reset before the creation signal fires.
        /// </summary>
        private void HandleCompletePartySettingResponse(ConnectionHandler.RequestResult result, string response)
        {
            hideHudElementsSignal.Dispatch(false, "PartyWizard");
            if (result != ConnectionHandler.RequestResult.Ok)
            {
                modelSync.HandleErrorResponse(ConnectionHandler.RequestType.PartyData, result, response);
                return;
            }

            Json jsonResponse = LitJson.JsonMapper.ToObject(response);
            // Without an id the party cannot be registered as an invitation, so every later step
            // is skipped.
            if (!jsonResponse.Keys.Contains(keyPartyId))
            {
                Logger.LogError(_loggerModule, "HandleCreatePartyResponse got no partyId in response!");
                return;
            }

            //set the party ID
            _partyData.id = (string)jsonResponse[keyPartyId];

            partyInvitationSharedModel.CreateInvitation(_partyData);
            partyInvitationSharedModel.AcceptInvitation(_partyData.id, _selectedOutfit);

            currencyStateModel.ClearPartyRefunds();

            _isPartyWizardActive = false;
            _selectedOutfit.Clear();

            missionStateModel.UpdateCreateParty();
            partyCreationDoneSignal.Dispatch(_partyData);

            // A per-party flag holding the party id is set only when TestAndSetFlag returns false.
            if (!playerStateModel.TestAndSetFlag("FirstParty"))
            {
                playerStateModel.SetFlag("FirstParty_" + _partyData.id);
            }
        }
        
        /// <summary>
        /// A suggested pack replaces the outfit with new items built from the pack; otherwise a
        /// copy of the outfit model's current items is taken. BackToCurrent runs only after the
        /// copy, because it changes the model state the copy is read from.
        /// </summary>
        public void UpdateOutfitAndClose(OutfitPackConfigData suggestion = null)
        {
            if (suggestion != null)
            {
                didBuySuggestedOutfit = true;
            }
            _selectedOutfit = new List<OutfitItemData>();
            if (suggestion != null)
            {
                _selectedOutfit = suggestion.itemsInfo.Select(item => new OutfitItemData(item)).ToList();
            }
            else
            {
                _selectedOutfit = outfitStateModel.GetState().items.ToList();
            }
            outfitStateModel.BackToCurrent();
            _isWaitingForOutfit = false;
        }

        /// <summary>
        /// Returns the theme's configured costs through the party refund path; a missing theme or
        /// config gives no refund.
        /// </summary>
        public void RefundTheme()
        {
            if (_partyData.theme.IsNullOrEmpty())
            {
                return;
            }

			EventFeatureConfigData configData = eventFeatureConfigModel.GetConfig(_partyData.theme);
			if (configData != null)
			{
				currencyStateModel.RefundPartyCosts(configData.costs);
			}
		}

        public void RefundCatering()
        {
            if (_partyData.catering.IsNullOrEmpty())
            {
                return;
            }

            EventFeatureConfigData configData = eventFeatureConfigModel.GetConfig(_partyData.catering);
            if (configData != null)
            {
                currencyStateModel.RefundPartyCosts(configData.costs);
            }
        }

        public void RefundDressCode()
        {
            if (_partyData.dressCode.IsNullOrEmpty())
            {
                return;
            }

            EventFeatureConfigData configData = eventFeatureConfigModel.GetConfig(_partyData.dressCode);
            if (configData != null)
            {
                currencyStateModel.RefundPartyCosts(configData.costs);
            }
        }

        /// <summary>
        /// Only refunds when the extra event was paid for during this wizard run;
        /// CompletePartySetting and CancelParty clear the flag.
        /// </summary>
        private void RefundExtraEventCosts()
        {
            if (didPayForExtraEvent)
            {
                currencyStateModel.RefundPartyCosts(eventFeatureStateModel.GetExtraEventCost());
            }
        }
        
        /// <summary>
        /// Also called on relogin through the signal set in Init. The HUD is always restored, but
        /// refunds, reset and the cancel signal happen only when a party object exists.
        /// </summary>
        public void CancelParty()
        {
            hideHudElementsSignal.Dispatch(false, "PartyWizard");

			if (_partyData != null)
			{
				RefundTheme();
				RefundCatering();
				RefundDressCode();
                RefundExtraEventCosts();

				ResetParty();

                _isPartyWizardActive = false;
                didPayForExtraEvent = false;
                didBuySuggestedOutfit = false;
                suggestedOutfitData = null;

				partyCanceledSignal.Dispatch();
            }         
        }

        /// <summary>
        /// The guest's outfit starts from clones of the default items. The party's id, theme,
        /// catering and dress code are copied from the stored invitation, which must exist for
        /// partyId, or reading its fields throws.
        /// </summary>
        public void AcceptPartyInvitationStart(string partyId)
        {
            hideHudElementsSignal.Dispatch(true, "Party");

            _isWaitingForOutfit = true;
            _selectedOutfit.Clear();
            foreach (OutfitItemData item in outfitStateModel.GetState().defaultItems)
            {
                _selectedOutfit.Add(item.Clone());
            }

            // Created with a default of 8 invites here, unlike the PartyData property default.
            if (_partyData == null)
            {
                // party data is empty when congrats popup show
                _partyData = new PartyData(generalParameterConfigModel.GetInt("MaxInvitesPerParty", 8));
            }

            this._partyData.id = partyId;
            var invitation = partyInvitationSharedModel.GetSharedItem(partyId);
            this._partyData.theme = invitation.theme;
            this._partyData.catering = invitation.catering;
            this._partyData.dressCode = invitation.dressCode;
            respondToPartyInviteSignal.Dispatch(partyId, true);
        }

        /// <summary>
        /// Must follow AcceptPartyInvitationStart, which set the party id and outfit. The
        /// acceptance is synced right away and the "Party" HUD hide is undone.
        /// </summary>
        public void AcceptPartyInvitationEnd()
        {
            partyInvitationSharedModel.AcceptInvitation(_partyData.id, _selectedOutfit);

            _isWaitingForOutfit = false;
            _selectedOutfit.Clear();

            modelSyncService.ForceImmediateSync();

            hideHudElementsSignal.Dispatch(false, "Party");
        }

        /// <summary>
        /// Forces a sync so the decline reaches the server right away.
        /// </summary>
        public void DeclinePartyInvitation(string partyId)
        {
            partyInvitationSharedModel.DeclineInvitation(partyId);
            respondToPartyInviteSignal.Dispatch(partyId, false);
            modelSyncService.ForceImmediateSync();
        }

        /// <summary>
        /// _isLoadingParty stays true until the response handler clears it.
        /// </summary>
        public void RequestPartyData(string partyId)
        {
            _isLoadingParty = true;

            _coroutineFactory.StartCoroutine(() => {
                return _connectionHandler.SendRequest(ConnectionHandler.RequestType.PartyData,
                    HandleRequestPartyDataResponse, partyId, null);
            });
        }

        /// <summary>
        /// Every failure path dispatches null. On success the order matters: membership checks,
        /// then guest removal, then style scores, then party score (which sums those style scores),
        /// then item use statistics. A party where no one came is dispatched without scoring.
        /// </summary>
        private void HandleRequestPartyDataResponse(ConnectionHandler.RequestResult result, string response)
        {
            if (result != ConnectionHandler.RequestResult.Ok)
            {
                modelSync.HandleErrorResponse(ConnectionHandler.RequestType.PartyData, result, response);
                _isLoadingParty = false;
                dataReceivedSignal.Dispatch(null);
                Logger.LogError(_loggerModule, string.Format("error in data received for party: {0}", response));
                return;
            }
            try
            {
                // Reset before parsing so nothing earned in a previous party carries over.
                _earnedScore = new PartyEarnedScoreData ( _partyScore );

				_partyData = LitJson.JsonMapper.ToObject<PartyData>(response);

                if (_partyData.guests.IsNullOrEmpty())
                {
                    Logger.LogError( _loggerModule, string.Format( "Parse party data, no guests. response: {0}", response ) );
                    dataReceivedSignal.Dispatch(null);
                    return;
                }
                
                // A zero limit from the server is replaced with the config value (default 8) so
                // RemoveExtraGuests has a limit to use.
                if (_partyData.GetMaxInvites() == 0)
                {
                    _partyData.SetMaxInvites(generalParameterConfigModel.GetInt("MaxInvitesPerParty", 8));
                }

                _isLoadingParty = false;

                string playerId = PlayerId.Get("0");
                // A party the local player is not in cannot be shown, so it is rejected even
                // though the response parsed.
                if (_partyData.guests.FirstOrDefault(x => x.guestId == playerId) == null)
                {
                    Logger.LogError(_loggerModule, string.Format(
                        "Parse party data, player is not part of party. playerId: {0}, response: {1}",
                        playerId, response));
                    dataReceivedSignal.Dispatch(null);
                    return;
                }
                RemoveFaultyGuests();
                RemoveExtraGuests();

                //if noone came, don't update inventory items used statistics
                if (_partyData.NoOneCame())
                {
                    dataReceivedSignal.Dispatch(_partyData);
                    return;
                }

                PreparePartyStyleScores(playerId);
                CalculatePartyScore();
                // The conversation starts at cycle 1 for every loaded party.
                _countinueCount = 1;
                UpdateInventoryItemUseData();
                
                dataReceivedSignal.Dispatch(_partyData);
            }
            catch (Exception e)
            {
                Logger.LogError(e.StackTrace);
                dataReceivedSignal.Dispatch(null);
            }
        }

        /// <summary>
        /// Counts each outfit item the player wore, passing today and yesterday as yyyy-MM-dd
        /// strings. The player was checked to be in the guest list earlier in the load.
        /// </summary>
        private void UpdateInventoryItemUseData()
        {
            string playerId = PlayerId.Get("0");
            string curDate = serverTime.GetLocalTimeShort();
            string prevDate = serverTime.GetLocalTime().AddDays(-1).ToString( "yyyy-MM-dd" );

            var playerInParty = _partyData.guests.FirstOrDefault(guest => guest.guestId == playerId);
            foreach (OutfitItemData item in playerInParty.outfitItems)
            {
                inventoryStateModel.UpdateItemUseData(item.id, curDate, prevDate);
            }
        }

        /// <summary>
        /// Scores the local player and every guest who accepted or attended; other guests are
        /// skipped. Item configs are attached first so the style meter can read them. The winner is
        /// the last guest whose score is at least the running maximum, so later guests win ties,
        /// and since the maximum starts at 0 a zero-score guest can still win.
        /// </summary>
        private void PreparePartyStyleScores(string playerId)
        {
            float maxScore = 0; 
            foreach (PartyGuestData guest in _partyData.guests)
            {
                if ((guest.guestId != playerId) && (!guest.IsAcceptedOrAttended()))
                {
                    continue;
                }

                foreach (OutfitItemData item in guest.outfitItems)
                {
                    item.SetConfig(outfitItemConfigModel.GetConfig(item.id));
                }
                foreach (MakeupItemData item in guest.makeupItems)
                {
                    item.SetConfig(makeupItemConfigModel.GetConfig(item.id));
                }

                // Other scored guests are recorded as recent interactions; the local player is
                // not.
                if (guest.guestId != playerId)
                {
                    relationSharedModel.CreateRecentInteractedRelation(guest.guestId, guest.name, guest.level,
                                                                       guest.followers, guest.rank);
                }

                float score = 0;
                float marginalContributionScore = 0;
                // If scoring throws, the error is logged and the guest keeps a score of 0 instead
                // of aborting the load.
                try
                {
					styleMeterService.CalculateStyleOnEnterParty(guest, _partyData.dressCode, ref score, ref marginalContributionScore);
				}
				catch(Exception e)
				{
					Logger.LogError("can't calculate score for guest" + guest.ToString() + ", " + e.StackTrace);
				}

                guest.SetStyleScore(score, marginalContributionScore);
                if (score >= maxScore)
                {
                    maxScore = score;
					_partyWinner = guest;
                }
            }
        }

        /// <summary>
        /// Theme and catering scores are scaled by the owner's level party factor using integer
        /// math: a config score of 50 with factor 150 gives 7500, then 7500 / 100 = 75. The style
        /// meter raises the sum of all guests' nominal style scores to the marginal contribution
        /// factor.
        /// </summary>
        private void CalculatePartyScore()
        {
            LevelConfigData levelConfig = levelConfigModel.GetLevelConfig(_partyData.GetOwner().level);
            _partyScore.partyFactor = levelConfig.partyFactor;
			_partyScore.theme = (int)(eventFeatureConfigModel.GetConfig(_partyData.theme).score*_partyScore.partyFactor)/100;
			_partyScore.catering = (int)(eventFeatureConfigModel.GetConfig(_partyData.catering).score*_partyScore.partyFactor)/100;
            _partyScore.styleMeter = (float)System.Math.Pow(_partyData.guests.Sum(guest => guest.GetNominalStyleScore()), _partyScore.partyStyleMarginalContributionFactor);

            _earnedScore.style = (int)(_partyScore.styleMeter);
            _partyData.SetStyleRanks();
        }

        /// <summary>
        /// Only Accepted guests are checked. A guest is removed if it has no outfit, no makeup, an
        /// outfit item with id "0", or an outfit the outfit model says is not dressed for outside.
        /// </summary>
        private void RemoveFaultyGuests()
        {
            var invitedGuests = _partyData.guests.Where(x => x.invitationStatus == PartyGuestData.InvitationStatus.Accepted);
            var noOutfitGuests = invitedGuests.Where(x => x.outfitItems.IsNullOrEmpty());
            var noMakeUpGuests = invitedGuests.Where(x => x.makeupItems.IsNullOrEmpty());
            var missingModelGuests = invitedGuests.Where(x => x.outfitItems != null && x.outfitItems.Any(y => y.id == "0"));
            
            var dressedForourdoorGuests = invitedGuests.Where(x => x.outfitItems != null && !outfitStateModel.IsDressedForOutside(x.outfitItems));

            // for safety, removing guests who can't be displayed in party or popopulate it with other items
            List<PartyGuestData> badGuests = new List<PartyGuestData>();
            badGuests.AddRange(noOutfitGuests);
            badGuests.AddRange(noMakeUpGuests);
            badGuests.AddRange(missingModelGuests);
            badGuests.AddRange(dressedForourdoorGuests);
              
            foreach (var guest in badGuests)
            {
               	string msg = "guest:" + guest.guestId + " of type:" + guest.guestType + 
						" came with no makeUp:[" +  (guest.makeupItems ==null ? "NULL" : string.Join("|", guest.makeupItems.Select(x => x.id).ToArray())) + "] or outfitItem:[" + 
						(guest.outfitItems ==null ? "NULL" : string.Join("|", guest.outfitItems.Select(x => x.id).ToArray())) + "] data, removing from party";
				Logger.LogError(msg);
				_partyData.guests.Remove( guest );
            }
        }

        /// <summary>
        /// Rebuilds the guest list: the owner, the local player and accepted friends are always
        /// kept. Accepted random and backup guests are added only when the party invited random
        /// guests, appended in order while the running count is at most the max invites; all other
        /// guests are dropped.
        /// </summary>
        private void RemoveExtraGuests()
        {
            List<PartyGuestData> allGuests = new List<PartyGuestData>();
            
            string playerId = PlayerId.Get("0");
            var ownerAndPlayer = _partyData.guests.Where(x => x.guestType == PartyGuestData.GuestType.Owner || x.guestId == playerId || (x.guestType == PartyGuestData.GuestType.Friend && x.invitationStatus == PartyGuestData.InvitationStatus.Accepted));
            var rndGuests = _partyData.guests.Where(x => x.guestId != playerId && x.invitationStatus == PartyGuestData.InvitationStatus.Accepted && ((x.guestType == PartyGuestData.GuestType.RandomGuest) || (x.guestType == PartyGuestData.GuestType.BackupGuest)));
            
            allGuests.AddRange(ownerAndPlayer);
            int totalGuestCount = allGuests.Count();
            int maxGuests = _partyData.GetMaxInvites();

            if (_partyData.AreRandomGuestsInvited())
            {
                rndGuests.ToList().ForEach(guest =>
                {
                	if (totalGuestCount <= maxGuests)
                    {
                        allGuests.Add(guest);
                        totalGuestCount++;
                    }
                });
            }
            _partyData.guests = allGuests;
        }

        /// <summary>
        /// Fills an invite slot on the client side. A guest named "Girl" gets a name from the fixed
        /// list by guestCounter, and ElementAt throws if guestCounter is outside 0 to 6. Guests who
        /// already accepted or attended keep their items; others are marked Accepted and given
        /// random makeup and outfit for their level and rank.
        /// </summary>
        public void RandomizeGuest(string guestId, int guestCounter)
        {
            PartyGuestData guestInfo = _partyData.guests.FirstOrDefault(guest => guest.guestId == guestId);
            if (guestInfo == null)
            {
                Logger.LogError(_loggerModule, "RandomizeGuest: illegal guestId=" + guestId);
                return;
            }
           
            List<string> peoples = new List<string> { "Kelly","Dorothy","Lily","Suzy","Samantha","Nora","Kim"};
            
            if (guestInfo.name == "Girl")
            {
            	guestInfo.name = peoples.ElementAt (guestCounter);
            }
            
            if (guestInfo.IsAcceptedOrAttended())
            {
                return;
            }

            guestInfo.invitationStatus = PartyGuestData.InvitationStatus.Accepted;
            
            guestInfo.outfitItems = new List<OutfitItemData>();
            guestInfo.makeupItems = new List<MakeupItemData>();

            int level = guestInfo.level;
            int rank = guestInfo.rank;
            
            var makeupCategories = categoryConfigModel.GetMakeupConfigs();
            foreach (var category in makeupCategories)
            {
                var makeupConfig = makeupItemConfigModel.GetRandomItemOfCategory(category.id, level, rank);

                // Skin alternates by guest counter: even counters get "The Default Skin", odd ones
                // "Bright Skin Color", replacing the random pick.
                if (category.id == "Skin")
                {
                    makeupConfig = (guestCounter % 2) != 1 ? makeupItemConfigModel.GetConfig("The Default Skin") : makeupItemConfigModel.GetConfig("Bright Skin Color");
                }
                else if (category.id == "Hair")
                {
                    makeupConfig.itemProperty.color = categoryConfigModel.GetRandomColorOfCategory("Hair");
                }

                MakeupItemData makeupItem = new MakeupItemData(makeupConfig);
                guestInfo.makeupItems.Add(makeupItem);
            }

            // Next(1,10) returns 1 to 9, so 8 or 9 (2 of 9 rolls) pick a one-piece body outfit;
            // otherwise separate legs and torso are used. Targets with no matching config are left
            // empty.
            var targetParts = (random.Next(1,10) > 7) ? new List<string>{"Feet", "Body"} : new List<string>{"Feet", "Legs", "Torso"};
            foreach (string target in targetParts)
            {
                var config = outfitItemConfigModel.GetRandomItemOfTarget(target, level, rank);
                if (config != null)
                {
                    OutfitItemData outfitItem = new OutfitItemData(config);
                    guestInfo.outfitItems.Add(outfitItem);
                }
            }
        }
        
        public void ContinueParty()
        {
            _countinueCount++;
            continuePartyResponse.Dispatch();
        }

        /// <summary>
        /// With "MaxPartyContinue" missing the limit is 0, so no continue is allowed.
        /// </summary>
        public bool CanContinueParty()
        {
            return _countinueCount < generalParameterConfigModel.GetInt("MaxPartyContinue", 0);
        }

        /// <summary>
        /// The price key includes the current cycle, so at cycle 1 the price comes from
        /// "ContinueParty1"; 0 is returned when no continue is allowed.
        /// </summary>
        public int GetContinuePartyPrice()
        {
            if (!CanContinueParty())
            {
                return 0;
            }

            return generalParameterConfigModel.GetInt("ContinueParty" + _countinueCount, 0);
        }


        /// <summary>
        /// Draws from the "PartyGift" pool; null means either nothing was drawn or the drawn reward
        /// id has no config.
        /// </summary>
        public RewardConfigData GetGuestReward()
        {
            SelectionPoolConfigData prize = selectionPoolConfigModel.SelectByProbability("PartyGift");
            if (prize == null)
            {
                return null;
            }

            RewardConfigData reward = rewardConfigModel.GetConfig(prize.selectedItem.data, false);
            if (reward == null)
            {
                Logger.LogError(_loggerModule, "GetGuestReward: failed to find reward id=" + prize.selectedItem.data +
                                               ". returning null");
            }
            return reward;
        }


        /// <summary>
        /// Uses the player's level face-off reward, or 10 cash if it is missing, then multiplies it
        /// by round((attending - styleRank + 1) ^ R). With 5 attending, rank 1 and R 1.55, 5^1.55
        /// is about 12.1, so the multiplier is 12; rank 5 gives 1.
        /// </summary>
        public RewardConfigData GetStyleReward()
        {
            string rewardId = levelConfigModel.GetLevelConfig(playerStateModel.GetState().level).basePartyFaceOffRewardId;
            RewardConfigData reward = string.IsNullOrEmpty(rewardId) ? null : rewardConfigModel.GetConfig(rewardId, false);
            if (reward == null)
            {
                Logger.LogError(_loggerModule, "GetStyleReward: failed to find reward id=" + rewardId +
                                               ". using default reward - 10 cash.");
                reward = new RewardConfigData();
                RewardItemData rewardItem = new RewardItemData();
                rewardItem.type = "Cash";
                rewardItem.value = 10;
                rewardItem.chance = 100;
                reward.rewardItems.Add(rewardItem);
            }

            int howManyPeopleAttend = _partyData.GetNumAttending();
            // First throws if the local player is not in the guest list, so this needs a loaded
            // party the player is in.
            int playerRank = _partyData.guests.First(g => g.guestId == GetPlayerID()).styleRank;
            var factors = _partyScore.faceoffPrize_R_factor;
            var rewardMultiplier = (float)(System.Math.Round( System.Math.Pow(howManyPeopleAttend - playerRank + 1, factors)));
            reward.MultiplyReward(rewardMultiplier);
            string scores = "All scores: ";
            foreach (var guest in _partyData.guests)
            {
                scores = scores + " " + guest.guestId + "=" + guest.GetStyleScore() + " ("+guest.styleRank+")";
            }
            
            return reward;
        }

        /// <summary>
        /// The level's base party reward, or 20 cash if it is missing, is scaled by the earned
        /// total as a percentage: a total of 150 multiplies it by 1.5.
        /// </summary>
        public void SetEndPartyReward()
        {
            string rewardId = levelConfigModel.GetLevelConfig(playerStateModel.GetState().level).basePartyRewardId;
            _earnedScore.endPartyReward = string.IsNullOrEmpty(rewardId) ? null : rewardConfigModel.GetConfig(rewardId, false);
            if (_earnedScore.endPartyReward == null)
            {
                Logger.LogError(_loggerModule, "SetEndPartyReward: failed to find reward id=" + rewardId + ". using default reward - 20 cash.");
                _earnedScore.endPartyReward = new RewardConfigData();
                RewardItemData rewardItem = new RewardItemData();
                rewardItem.type = "Cash";
                rewardItem.value = 20;
                rewardItem.chance = 100;
                _earnedScore.endPartyReward.rewardItems.Add(rewardItem);
            }
            _earnedScore.endPartyReward.MultiplyReward(_earnedScore.total / 100f);
        }

        /// <summary>
        /// Uses the PartyData property, so it returns an empty list on a fresh party rather than
        /// throwing.
        /// </summary>
        public List<PartyGuestData> GetGuestsInParty()
        {
            return PartyData.guests.Where(guest => guest.invitationStatus == PartyGuestData.InvitationStatus.Accepted
                                                   || guest.invitationStatus == PartyGuestData.InvitationStatus.Attended)
                                      .ToList();
        }

        public PartyGuestData GetPlayerInParty()
        {
            var guests = GetGuestsInParty();
            string playerId = GetPlayerID();
            var me = guests.FirstOrDefault(guest => guest.guestId == playerId);

            return me;
        }
        
        /// <summary>
        /// The style part of the earned score starts at 0 when the party scene begins;
        /// UpdateEarnedStyleScore sets it back to the computed style meter.
        /// </summary>
        public void StartParty()
        {
            _earnedScore.style = 0;
        }

        public void UpdateEarnedStyleScore()
        {
            _earnedScore.style = (int)_partyScore.styleMeter;
        }
    }
}
