/*
 * Keeps local game data in step with a game server through a coroutine state machine.
 * AsyncLoopCoro reads _syncState on each pass and runs one step. Login stores a token, and
 * get-data writes configs, shared items and player state into the DAL. After that, the Connected
 * state pushes local changes about every 30 seconds and applies the server's reply. Request
 * callbacks and public methods move the loop by assigning _syncState, while JSON building and DB
 * writes run as worker-thread jobs that coroutines poll until done. Errors record a disconnect
 * reason, usually park the loop in DisconnectedOnHold and show a dialog whose button restarts
 * login.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using LitJson;
using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.PublishingSdk;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Init has to be called before AsyncLoopCoro, because the loop uses _coroutineFactory, _dal
	/// and _connectionHandler, which only Init sets.
	/// </summary>
	public class ModelSyncService
    {
        /// <summary>
        /// Cause recorded by HandleErrorResponse and sent with connectionDisconnectedSignal;
        /// NoToken also makes the error path retry login at once instead of holding.
        /// </summary>
        public enum FlowDisconnectReason
        {
            Undefined,
            NoInternet,
            CantReachServer,
            ServerInternalError,
            NoToken,
            ExpiredToken,
            SwitchUser,
            ClientUpdateStarted,
            ServerMaintenance
        }

        /// <summary>
        /// Steps of AsyncLoopCoro: LoggingIn, then GetData, WaitForSave and Connected, with
        /// WaitForResult while a request is in flight, GetTime after a resume from pause and
        /// DisconnectedOnHold after most errors. LoggingIn is the first value, so a new instance
        /// starts at login.
        /// </summary>
        public enum SyncLoopState
        {
            LoggingIn,
            GetData,
            Connected,
            DisconnectedOnHold,
            GetTime,
            WaitForSave,
            WaitForResult
        }

        /// <summary>
        /// The events start with empty handlers so they can be raised without a null check when
        /// nobody subscribed; ModelSyncRestartEvent gets the player id before a forced relogin, and
        /// ModelSyncLoginCompletedEvent gets the new id and whether no id was stored before.
        /// </summary>
        public static event Action<string> ModelSyncRestartEvent = str => { };
        public static event Action ModelSyncResumeEvent = () => { };
        public static event Action<string, bool> ModelSyncLoginCompletedEvent = (str, b) => { };

        /// <summary>
        /// Injected signals are dispatched through null checks or DispatchIfNotNull, so the service
        /// still runs if one of them was not bound.
        /// </summary>
        [Inject] public ModelSyncReloginStartSignal modelSyncReloginSignal { get; set; }
        [Inject] public ModelSyncResumeSignal modelSyncResumeSignal { get; set; }
        [Inject] public SyncStatesSignal syncStatesSignal { get; set; }
        [Inject] public SyncConfigsSignal syncConfigsSignal { get; set; }
        [Inject] public SyncSharedSignal syncSharedSignal { get; set; }
        [Inject] public ModelSyncGetDataCompletedSignal getDataCompletedSignal { get; set; }
        [Inject] public ConnectionDisconnectedSignal connectionDisconnectedSignal { get; set; }
        [Inject] public ClearSharedSignal clearSharedSignal { get; set; }
        [Inject] public ClearConfigsSignal clearConfigsSignal { get; set; }
        [Inject] public ServerTimeService serverTime { get; set; }
        [Inject] public GeneralParameterConfigModel generalParameterConfigModel { get; set; }
        [Inject] public UserChangeStopTutorialSignal userChangeStopTutorialSignal { get; set; }
        [Inject] public SyncTimeSignal syncTimeSignal { get; set; }
        [Inject] public PlayerStateModel PlayerStateModel { get; set; }
        [Inject] public OutfitStateModel OutfitStateModel { get; set; }
        [Inject] public LookupStateModel lookupStateModel { get; set; }

        /// <summary>
        /// Keys for DAL sync info and for fields of the server JSON; note that the shared-data
        /// payload travels under the JSON key listStateData.
        /// </summary>
        private const string _keyPlayerId = "playerId";
        private const string _keyLastStateUpdate = "lastStateUpdate";
        private const string _keyLastConfigUpdate = "lastConfigUpdate";
        private const string _keyLastSharedUpdate = "lastSharedUpdate";
        private const string _keyPreviousLastStateUpdate = "previousLastStateUpdate";
        private const string _keyServerTime = "serverTime";
        private const string _keyToken = "token";
        private const string _keyPlayerData = "playerData";
        private const string _keyGameData = "gameData";
        private const string _keySharedData = "listStateData";
        private const string _keyDelta = "delta";
        private const string _keyError = "error";

	    /// <summary>
	    /// Pause between periodic syncs in the Connected state, in seconds.
	    /// </summary>
	    private const float InitialSecondsBetweenSync = 30;

        private ICoroutineFactory _coroutineFactory;
        private DAL _dal;
        private ConnectionHandler _connectionHandler;
        private IGeneralDialogService _generalDialog;
        /// <summary>
        /// Set by ForceImmediateSync; WaitWhileInStateCoro clears it and ends the current wait
        /// early.
        /// </summary>
        private bool _immediateSync;

        /// <summary>
        /// AsyncLoopCoro keeps running while this is true.
        /// </summary>
        private bool _keepRunning = true;
        private SyncLoopState _syncState;
	    /// <summary>
	    /// Reset to InitialSecondsBetweenSync before each sync and used as the length of the
	    /// Connected wait.
	    /// </summary>
	    private float _secondsBetweenSync = InitialSecondsBetweenSync;
        /// <summary>
        /// Last reason set by HandleErrorResponse. It is not reset between errors, so a case that
        /// sets no reason keeps the previous one; ShowErrorDialog also reads it.
        /// </summary>
        private FlowDisconnectReason _flowDisconnectReason;
        /// <summary>
        /// Worker thread that builds the request JSON and writes DAL data while the coroutine that
        /// started the job polls its waiter.
        /// </summary>
        private IWorkerThread<object> _serverThread;

        /// <summary>
        /// Delta returned by ServerTimeService.UpdateServerTimeStr for the server time in the last
        /// get-data response.
        /// </summary>
        public float loginDeltaTime { get; private set; }

        #region Init

        /// <summary>
        /// Creates and initialises this service's own ConnectionHandler with the same DAL and
        /// coroutine factory, fetches the worker thread and hooks application pause and resume.
        /// Each call adds another Resumed and Paused handler.
        /// </summary>
        public void Init(DAL dal, ICoroutineFactory coroutineFactory, ServerTimeService serverTime)
        {
            _dal = dal;
            _coroutineFactory = coroutineFactory;
            this.serverTime = serverTime;
            _connectionHandler = new ConnectionHandler();
            _connectionHandler.Init(_dal, _coroutineFactory);
            _generalDialog = GameApplication.Instance.GeneralDialog;
            _serverThread = ThreadManager.Instance.GetWorkerThread<object>("ServerThread");
            GameApplication.Instance.Events.Resumed += OnResume;
            GameApplication.Instance.Events.Paused += OnPause;
        }

        /// <summary>
        /// Closes the DAL database when the app pauses; SaveData opens it again with ConnectDB
        /// before writing.
        /// </summary>
        private void OnPause()
        {
            _dal.DisconnectDB();
        }

        #endregion

        #region Public

        public string GetServerName()
        {
            return _connectionHandler.GetServerName();
        }

        /// <summary>
        /// Static on ConnectionHandler, unlike GetServerName, which asks this instance's handler.
        /// </summary>
        public string GetShortServerName()
        {
            return ConnectionHandler.GetShortServerName();
        }

        /// <summary>
        /// Polls every 0.05 s until the loop reaches the given state, with no timeout.
        /// </summary>
        public IEnumerator WaitForStateCoro(SyncLoopState state)
        {
            while(_syncState != state)
            {
                yield return new WaitForSeconds(0.05f);
            }
        }

        /// <summary>
        /// Waits up to secs in slices so it can stop early: slices are 0.2 s while more than 1 s
        /// remains, then one slice for the rest. For secs 1.5 that gives 0.2, 0.2, 0.2 and then
        /// about 0.9. After each slice it stops if the state has left the given one, or if an
        /// immediate sync was requested, which it clears. The check comes after the wait, so an
        /// immediate sync still waits one slice, and secs 1 is a single 1 s slice.
        /// </summary>
        public IEnumerator WaitWhileInStateCoro(float secs=1, SyncLoopState state=SyncLoopState.Connected)
        {
            float remainingSecs = secs;
            while(remainingSecs > 0) {
                float waitNow = remainingSecs > 1 ? 0.2f : remainingSecs;
                remainingSecs -= waitNow;
                yield return new WaitForSeconds(waitNow);

                if (_syncState!=state) {
                    break;
                }
                if (_immediateSync)
                {
                    _immediateSync = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Main sync loop, run as a coroutine for the life of the service. It tags the session as a
        /// new player when PlayerId returns its default "0", meaning no id is stored. The step
        /// methods change _syncState, which picks the step on the next pass.
        /// </summary>
        public IEnumerator AsyncLoopCoro()
        {
            if(PlayerId.Get("0") == "0")
            {
                GamePhaseLoadedUtil.SetPhaseType("NewPlayer");
            }
            else
            {
                GamePhaseLoadedUtil.SetPhaseType("NewSession");
            }

            GamePhaseLoadedUtil.DispatchPhaseEvent("LoginPhaseStart");

            while( _keepRunning ) {
                switch( _syncState ) {
                    case SyncLoopState.LoggingIn:
                        DebugLoadingView.SetExtraLoadingInfo("Login");
                        yield return TryLoginCoro();
                        break;
                    // While saving or waiting for a callback, each pass yields one frame until a
                    // handler changes the state.
                    case SyncLoopState.WaitForSave:
                        yield return null;
                        break;
                    case SyncLoopState.GetData:
                        DebugLoadingView.SetExtraLoadingInfo("GetData");
                        yield return TryGetPlayerDataCoro();
                        break;
                    // The sync runs only if the wait ended with the state still Connected; an
                    // error, resume or relogin during the wait changes the state and skips it.
                    case SyncLoopState.Connected:
                        yield return _coroutineFactory.StartCoroutine(() => WaitWhileInStateCoro(_secondsBetweenSync));
                        if(_syncState == SyncLoopState.Connected)
                            yield return TrySyncDataCoro();
                        break;
                    // Holds until something, such as a dialog's Try Again button, moves the state
                    // on, rechecking every second.
                    case SyncLoopState.DisconnectedOnHold:
                        yield return _coroutineFactory.StartCoroutine(() => WaitWhileInStateCoro(1, SyncLoopState.DisconnectedOnHold));
                        break;
                    case SyncLoopState.GetTime:
                        yield return TryGetTimeCoro();
                        break;
                    case SyncLoopState.WaitForResult:
                        yield return null;
                        break;
                }
            }
        }

        /// <summary>
        /// Clears local per-player data: saved scene, day and session counters, some shop and
        /// rate-prompt prefs, the token, and the state, previous-state and shared update markers,
        /// which go back to a fixed baseline timestamp. The config marker is left as is;
        /// DebugChangeServer resets it separately.
        /// </summary>
        private void ResetPlayerData()
        {
            SceneUtils.ResetSavedScene();
            NewDayUtil.ResetNewDay();
            SessionCount.ResetSessionCount();

			PlayerPrefs.DeleteKey("CheckPurchaseInShop");
			PlayerPrefs.DeleteKey("CheckPurchaseItemsBeforeShop");
			PlayerPrefs.DeleteKey("RateUsNeverShow");
			PlayerPrefs.DeleteKey("RateUsPointsLastTryDate");
			PlayerPrefs.DeleteKey("RateUsPoints");
			PlayerPrefs.DeleteKey("RateUsTrigger");

            _dal.SaveSyncInfo(_keyToken, string.Empty);
            _dal.SaveSyncInfo(_keyLastStateUpdate, "2015-01-01T12:00:00Z");
            _dal.SaveSyncInfo(_keyLastSharedUpdate, "2015-01-01T12:00:00Z");
            _dal.SaveSyncInfo(_keyPreviousLastStateUpdate, "2015-01-01T12:00:00Z");
        }

        /// <summary>
        /// Replaces the stored player after wiping local player data. With debugSwitch the loop is
        /// parked in DisconnectedOnHold and a restart dialog quits the app; otherwise the loop goes
        /// straight back to LoggingIn. Passing "0" makes the next login count as a new player.
        /// </summary>
        public void SwitchUserAndRestartFlow(string newPlayerId, bool debugSwitch=false, bool serverSwitch=false)
        {
            ResetPlayerData();

            PlayerId.Set(newPlayerId);

            if (userChangeStopTutorialSignal != null)
                userChangeStopTutorialSignal.Dispatch();

            if ( clearSharedSignal != null )
                clearSharedSignal.Dispatch();

            if(debugSwitch)
            {
                _syncState = SyncLoopState.DisconnectedOnHold;
                ShowRestartDialog(serverSwitch);
            }
            else
            {
                _syncState = SyncLoopState.LoggingIn;
                DispatchIfNotNull(modelSyncReloginSignal);
            }
        }

        /// <summary>
        /// Only a resume from Connected checks server time; resumes in other states leave the loop
        /// alone. Scene input stays blocked until HandleGetTimeResponse decides, and Resume lifts
        /// the block.
        /// </summary>
        private void OnResume(float pauseTime)
        {
            if(_syncState == SyncLoopState.Connected)
            {
                _syncState = SyncLoopState.GetTime;
                SceneEventsBlockerView.ToggleBlock(true);
            }
        }
        #endregion

        #region Login/data

        /// <summary>
        /// Dispatches s only when the injected signal exists.
        /// </summary>
        public void DispatchIfNotNull(Signal s)
        {
            if( s != null )
                s.Dispatch();
        }

        /// <summary>
        /// Restarts the session from login: raises the restart event with the current id, signals
        /// relogin, marks the phase, then sets the login state after a delay.
        /// </summary>
        public void ForceLogin()
        {
            ModelSyncRestartEvent(PlayerId.Get("0"));

            DispatchIfNotNull(modelSyncReloginSignal);

            GamePhaseLoadedUtil.SetPhaseType("RestartSession");
            GamePhaseLoadedUtil.DispatchPhaseEvent("LoginPhaseStart");

            // While in WaitForResult the main loop only yields frames, so no step runs during the
            // two-second delay.
            _syncState = SyncLoopState.WaitForResult;
            // wait.. then login (to ensure delta to start)
            LeanTween.delayedCall(2.0f, () => _syncState = SyncLoopState.LoggingIn);
        }

        /// <summary>
        /// Clears the stored token and the session-start flag before sending login. The loop waits
        /// in WaitForResult until HandleLoginResponse or the error path sets the next state.
        /// </summary>
        private Coroutine TryLoginCoro()
        {
            _syncState = SyncLoopState.WaitForResult;

            GamePhaseLoadedUtil.DispatchPhaseEvent("SendLoginRequest");
            _dal.SaveSyncInfo(_keyToken, string.Empty);
            TabTale.PublishingSdk.SessionStartUtil.ResetSessionStartFlag();
            return _coroutineFactory.StartCoroutine(() => _connectionHandler.SendRequest(ConnectionHandler.RequestType.Login, HandleLoginResponse));
        }


        /// <summary>
        /// Same pattern as login: WaitForResult holds until HandleGetDataResponse switches to
        /// WaitForSave.
        /// </summary>
        private Coroutine TryGetPlayerDataCoro()
        {
            _syncState = SyncLoopState.WaitForResult;
            GamePhaseLoadedUtil.DispatchPhaseEvent("SendGetDataRequest");
            return _coroutineFactory.StartCoroutine(() => _connectionHandler.SendRequest(ConnectionHandler.RequestType.GetData, HandleGetDataResponse));
        }

	    /// <summary>
	    /// Asks for server time after a resume; HandleGetTimeResponse then resumes or forces login.
	    /// </summary>
	    private Coroutine TryGetTimeCoro()
	    {
            _syncState = SyncLoopState.WaitForResult;
            return _coroutineFactory.StartCoroutine(() => _connectionHandler.SendRequest(ConnectionHandler.RequestType.GetTime, HandleGetTimeResponse));
        }

        /// <summary>
        /// Runs on the worker thread and builds {playerData: {...}, listStateData: {...}} from the
        /// DAL's outdated rows. Each stored string is parsed as JSON, so it is embedded as an
        /// object rather than a quoted string. playerData is always present, as an empty object if
        /// nothing changed, while listStateData is added only when some shared table has changes.
        /// Each shared table becomes an array of its items.
        /// </summary>
        private string CollectClientUpdates()
        {
            GameApplication.Instance.PostLogDebug(LoggerModules.ModelSyncService, string.Format("collecting client updates in thread {0}", Thread.CurrentThread.ManagedThreadId));

            SyncUpdates syncUpdates = _dal.GetOutdatedData();
            JsonData clientUpdatesJo = new JsonData();
            clientUpdatesJo.SetJsonType(JsonType.Object);
            JsonData playerDataJo = new JsonData();
            playerDataJo.SetJsonType(JsonType.Object);
            foreach (string dataKey in syncUpdates.playerData.Keys)
            {
                JsonData dataItemJd = JsonMapper.ToObject(syncUpdates.playerData[dataKey]);
                playerDataJo[dataKey] = dataItemJd;
            }
            clientUpdatesJo[_keyPlayerData] = playerDataJo;
            if (syncUpdates.sharedData.Count > 0)
            {
                JsonData sharedDataJo = new JsonData();
                sharedDataJo.SetJsonType(JsonType.Object);
                foreach (string sharedKey in syncUpdates.sharedData.Keys)
                {
                    List<string> sharedItems = syncUpdates.sharedData[sharedKey];
                    JsonData sharedItemsJd = new JsonData();
                    sharedItemsJd.SetJsonType(JsonType.Array);
                    foreach (string sharedItem in sharedItems)
                    {
                        var sharedItemJd = JsonMapper.ToObject(sharedItem);
                        sharedItemsJd.Add(sharedItemJd);
                    }
                    sharedDataJo[sharedKey] = sharedItemsJd;
                }
                clientUpdatesJo[_keySharedData] = sharedDataJo;
            }

            string localUpdates = clientUpdatesJo.ToJson();
            return localUpdates;
        }

        /// <summary>
        /// One periodic sync in three stages, each awaited by stepping an inner enumerator: collect
        /// client updates on the worker thread, send them, then apply the reply on the worker
        /// thread. result starts as NotFound, so if the callback never sets it the reply is handled
        /// as an error.
        /// </summary>
        private IEnumerator SyncData()
        {
            string clientUpdates = null;
            IJobResult<object> jobResult = _serverThread.GetResult(() => CollectClientUpdates());
            while (jobResult.Waiter.MoveNext())
            {
                yield return jobResult.Waiter.Current;
            }

            clientUpdates = jobResult.Result as string;

            ConnectionHandler.RequestResult result = ConnectionHandler.RequestResult.NotFound;
            string response = null;
            IEnumerator enumerator = _connectionHandler.SendRequest(ConnectionHandler.RequestType.SyncData, (r, s) =>
                {
                    result = r;
                    response = s;
                    GameApplication.Instance.PostLogInfo(LoggerModules.ModelSyncService, string.Format("handling response in thread {0}", Thread.CurrentThread.ManagedThreadId));
                }, clientUpdates);
            while (enumerator.MoveNext())
            {
                yield return enumerator.Current;
            }

            GameApplication.Instance.PostLogDebug(LoggerModules.ModelSyncService, string.Format("handling sync response: result={0}; response={1}", result, response));
            // A failed sync goes to HandleErrorResponse, which usually parks the loop in
            // DisconnectedOnHold; the reply is not applied.
            if( result != ConnectionHandler.RequestResult.Ok ) {
                HandleErrorResponse(ConnectionHandler.RequestType.SyncData, result, response);
                yield break;
            }
            // HandleSyncStateResponse writes to the DAL, so it runs as a worker job; its bool
            // result is dropped.
            jobResult = _serverThread.GetResult(() =>
            {
                HandleSyncStateResponse(response);
                return null;
            });
            while (jobResult.Waiter.MoveNext())
            {
                yield return jobResult.Waiter.Current;
            }
        }

        /// <summary>
        /// Resets the interval, then starts SyncData; AsyncLoopCoro yields the returned Coroutine
        /// and so waits for the whole sync.
        /// </summary>
        private Coroutine TrySyncDataCoro()
        {
            _secondsBetweenSync = InitialSecondsBetweenSync;
            return _coroutineFactory.StartCoroutine(SyncData);
        }

        /// <summary>
        /// Handles only failure; a successful handshake reply is not read.
        /// </summary>
        private void HandleHandshakeResponse(ConnectionHandler.RequestResult result, string response)
        {
            if( result != ConnectionHandler.RequestResult.Ok ) {
                HandleErrorResponse(ConnectionHandler.RequestType.Handshake, result, response);
                return;
            }
        }

        /// <summary>
        /// After a resume, if ServerTimeService.Set rejects the server time, the logged message
        /// points at a changed device clock and the player logs in again. Otherwise the time spent
        /// in the background decides. Below the BackgroundTimeForRestart config value, or 300 s if
        /// it is missing, the session resumes; otherwise it relogs. For example, 120 s in the
        /// background resumes and 600 s relogs. Without a config model it always resumes.
        /// </summary>
        private void HandleGetTimeResponse(ConnectionHandler.RequestResult result, string response)
        {
            if(result != ConnectionHandler.RequestResult.Ok)
            {
                HandleErrorResponse(ConnectionHandler.RequestType.GetTime, result, response);
                return;
            }

            var responseObj = JsonMapper.ToObject(response);
            if(responseObj.Keys.Contains(_keyServerTime))
            {
                var userTimeString = (string)responseObj[_keyServerTime];

                bool ok = ServerTimeService.Set(userTimeString);
                if (!ok)
                {
                    Logger.LogError(LoggerModules.ModelSyncService, "====== Server delta has changed significally from last time, device time might be tempered with, Relogin...");
                    ForceLogin();
                }
                else
                {
                    double deltaSecondsFromBackground = ServerTimeService.UpdateServerTimeStr(userTimeString);
                    if (generalParameterConfigModel == null)
                    {
                        Resume();
                        return;
                    }
                    var maxTimeInBackBeforeRestart = generalParameterConfigModel.GetInt("BackgroundTimeForRestart", 300);
                    if(deltaSecondsFromBackground < maxTimeInBackBeforeRestart)
                    {
                        DebugLoadingView.SetText("Time in BG: " + deltaSecondsFromBackground + ", Resume");
                        Resume();
                    }
                    else
                    {
                        DebugLoadingView.SetText("Time in BG: " + deltaSecondsFromBackground + ", relogin");
                        ForceLogin();
                    }
                }
            }
            else
            {
                // A reply without serverTime forces login only if no other handler has moved the
                // state since the request.
                if(_syncState == SyncLoopState.WaitForResult)
                {
                    ForceLogin();
                }
            }
        }

        /// <summary>
        /// On success it takes the player id from an int or long field, leaving it empty otherwise,
        /// and stores it along with the token. It records whether no id was stored before and moves
        /// the loop to GetData. A different stored id is replaced after an error is logged.
        /// </summary>
        private void HandleLoginResponse(ConnectionHandler.RequestResult result, string response)
        {
            GamePhaseLoadedUtil.DispatchPhaseEvent("GotLoginResponse");
            DebugLoadingView.SetText("GotLoginResponse");
            if( result != ConnectionHandler.RequestResult.Ok ) {
                HandleErrorResponse(ConnectionHandler.RequestType.Login, result, response);
                return;
            }
            JsonData responseJo = JsonMapper.ToObject(response);
            DebugLoadingView.SetText("ParseLoginResponse");

            // player id
            string playerIdStr = string.Empty;
            if( responseJo[_keyPlayerId].IsInt )
                playerIdStr = responseJo[_keyPlayerId].ToString();
            else if(responseJo[_keyPlayerId].IsLong)
                playerIdStr = ((long)responseJo[_keyPlayerId]).ToString();

			bool isNewPlayer = false;

            string currentPlayerId = PlayerId.Get("0");
            // A stored id of "0" means this device had no player yet.
            isNewPlayer = currentPlayerId == "0";
            if(!isNewPlayer && currentPlayerId != playerIdStr)
            {
                Logger.LogError("replacing player id: " + currentPlayerId + " with: " + playerIdStr);
            }
            // The server's id always replaces the stored one.
            PlayerId.Set(playerIdStr);

            // token
            _dal.SaveSyncInfo(_keyToken, (string)responseJo[_keyToken]);

			UpdateDeltaActiveData (responseJo);

            ModelSyncLoginCompletedEvent(playerIdStr, isNewPlayer);
            _syncState = SyncLoopState.GetData;
        }

		/// <summary>
		/// Stores the delta flag only when none is saved yet. It saves "False" only if the response
		/// has delta as boolean false; a missing, non-boolean or true delta saves "True". A value
		/// already saved is never overwritten here.
		/// </summary>
		private void UpdateDeltaActiveData(JsonData responseJsonOnject) {
			string deltaActiveData = CityGirlDeltaDNAProvider.LoadDeltaActiveData ();
			if (deltaActiveData.IsNullOrEmpty ()) {
				if (!responseJsonOnject.Keys.Contains (_keyDelta)) {
					deltaActiveData = "True";
				} else if (!responseJsonOnject [_keyDelta].IsBoolean) {
					deltaActiveData = "True";
				} else if (!(bool)responseJsonOnject [_keyDelta]) {
					deltaActiveData = "False";
				} else {
					deltaActiveData = "True";
				}
				CityGirlDeltaDNAProvider.SaveDeltaActiveData (deltaActiveData);
			}
     
		}
        /// <summary>
        /// Worker-thread helper: each gameData key is a table holding an array of items with an id
        /// field, saved one by one. The table name is added once per item, so a table of 3 items
        /// appears 3 times in affectedTables and an empty table not at all.
        /// </summary>
        private void SaveConfigs(JsonData configs, ICollection<string> affectedTables)
        {
            foreach(var configKey in configs.Keys)
            {
                JsonData configItems = configs[configKey];
                for(int i = 0, iCount = configItems.Count; i < iCount; i++)
                {
                    JsonData configItem = configItems[i];
                    string id = configItem["id"].ToString();
                    _dal.SaveConfig(configKey, id, configItem.ToJson(), false);
                    affectedTables.Add(configKey);
                }
            }
        }

        /// <summary>
        /// Same as SaveConfigs but for shared items; these writes pass false as the last SaveShared
        /// argument, while HandleSyncStateResponse passes true.
        /// </summary>
        private void SaveSharedItems(JsonData sharedItems, ICollection<string> affectedTables)
        {
            foreach(var sharedKey in sharedItems.Keys)
            {
                JsonData sharedItemsGroup = sharedItems[sharedKey];
                for(int i = 0, iCount = sharedItemsGroup.Count; i < iCount; i++)
                {
                    JsonData sharedItem = sharedItemsGroup[i];
                    string id = sharedItem["id"].ToString();
                    _dal.SaveShared(sharedKey, id, sharedItem.ToJson(), false);
                    affectedTables.Add(sharedKey);
                }
            }
        }

        /// <summary>
        /// Each playerData key is one state, stored as its JSON text and listed once.
        /// </summary>
        private void SavePlayerState(JsonData states, ICollection<string> affectedTables)
        {
            foreach(var key in states.Keys)
            {
                string value = states[key].ToJson();
                _dal.SyncState(key, value, false);
                affectedTables.Add(key);
            }
        }
        
        /// <summary>
        /// Applies a get-data reply in a fixed order: configs, shared items, then player state,
        /// each as a worker job awaited before the next starts, all between ConnectDB and
        /// DisconnectDB. A section is skipped when its key is missing. The update markers are
        /// stored only after all data has been written.
        /// </summary>
        private IEnumerator SaveData(JsonData responseJsonOnject, ICollection<string> affectedConfigTables, ICollection<string> affectedSharedTables, ICollection<string> affectedStates)
        {
            _dal.ConnectDB();

            // config updates
            if(responseJsonOnject.Keys.Contains(_keyGameData))
            {
                GamePhaseLoadedUtil.DispatchPhaseEvent("SavingConfigUpdates");
                JsonData configUpdatesJo = responseJsonOnject[_keyGameData];

                DebugLoadingView.SetText( "saving " + configUpdatesJo.Keys.Count + " game data configs");
                IJobResult<object> jobResult = _serverThread.GetResult(() =>
                {
                    SaveConfigs(configUpdatesJo, affectedConfigTables);
                    return null;
                });
                while (jobResult.Waiter.MoveNext())
                {
                    yield return jobResult.Waiter.Current;
                }
                GamePhaseLoadedUtil.DispatchPhaseEvent("SavingConfigsEnded");
                yield return null;
            }

            // shared data
            if (responseJsonOnject.Keys.Contains(_keySharedData))
            {
                JsonData sharedUpdatesJo = responseJsonOnject[_keySharedData];

                DebugLoadingView.SetText("saving " + sharedUpdatesJo.Keys.Count + " game data shared items");
                IJobResult<object> jobResult = _serverThread.GetResult(() =>
                {
                    SaveSharedItems(sharedUpdatesJo, affectedSharedTables);
                    return null;
                });
                while (jobResult.Waiter.MoveNext())
                {
                    yield return jobResult.Waiter.Current;
                }
            }

            // state updates
            if(responseJsonOnject.Keys.Contains(_keyPlayerData))
            {
                JsonData stateUpdatesJo = responseJsonOnject[_keyPlayerData];

                DebugLoadingView.SetText("saving " + stateUpdatesJo.Keys.Count + " player data items");
                IJobResult<object> jobResult = _serverThread.GetResult(() =>
                {
                    SavePlayerState(stateUpdatesJo, affectedStates);
                    return null;
                });
                while (jobResult.Waiter.MoveNext())
                {
                    yield return jobResult.Waiter.Current;
                }
            }

            _dal.DisconnectDB();

            if(responseJsonOnject.Keys.Contains(_keyLastStateUpdate))
            {
                string lastStateUpdate = (string)responseJsonOnject[_keyLastStateUpdate];
                _dal.SaveSyncInfo(_keyLastStateUpdate, lastStateUpdate);
                // The previous-state marker gets the same value as the current one.
                _dal.SaveSyncInfo(_keyPreviousLastStateUpdate, lastStateUpdate);
                yield return null;
            }

            if(responseJsonOnject.Keys.Contains(_keyLastConfigUpdate))
            {
                string lastConfigUpdate = (string)responseJsonOnject[_keyLastConfigUpdate];
                _dal.SaveSyncInfo(_keyLastConfigUpdate, lastConfigUpdate);
                yield return null;
            }

            if(responseJsonOnject.Keys.Contains(_keyLastSharedUpdate))
            {
                string lastSharedUpdate = (string)responseJsonOnject[_keyLastSharedUpdate];
                _dal.SaveSyncInfo(_keyLastSharedUpdate, lastSharedUpdate);
                yield return null;
            }
        }

        /// <summary>
        /// Callback of the get-data request: WaitForSave keeps the main loop idle while
        /// HandleGetDataCoro saves, which may take many frames.
        /// </summary>
        private void HandleGetDataResponse(ConnectionHandler.RequestResult result, string response)
        {
            _syncState = SyncLoopState.WaitForSave;
            _coroutineFactory.StartCoroutine(() => HandleGetDataCoro(result, response) );
        }

        /// <summary>
        /// On success it records the login time delta and saves the data. It then announces changed
        /// tables only for non-empty lists, and OnGetDataComplete sets Connected. On failure the
        /// error path sets the state instead, and Connected is not reached from here.
        /// </summary>
        private IEnumerator HandleGetDataCoro(ConnectionHandler.RequestResult result, string response)
        {
            GamePhaseLoadedUtil.DispatchPhaseEvent("GotGetDataResponse");
            DebugLoadingView.SetText("GotGetDataResponse, size: " + response.Length);
            if( result != ConnectionHandler.RequestResult.Ok ) {
                HandleErrorResponse(ConnectionHandler.RequestType.GetData, result, response);
                yield break;
            }
            JsonData responseJsonOnject = JsonMapper.ToObject(response);
            
            DebugLoadingView.SetText("Parse GetDataResponse");

            if(responseJsonOnject.Keys.Contains(_keyServerTime))
            {
                var userTimeString = (string)responseJsonOnject[_keyServerTime];
                float delta = ServerTimeService.UpdateServerTimeStr(userTimeString);
                
                loginDeltaTime = delta;
            }
            
            ICollection<string> affectedConfigTables = new List<string>();
            ICollection<string> affectedSharedTables = new List<string>();
            ICollection<string> affectedStates = new List<string>();
            DebugLoadingView.SetExtraLoadingInfo("SaveData");
            // The three collections are filled by worker jobs inside SaveData and read here only
            // after it has finished.
            yield return _coroutineFactory.StartCoroutine(() => SaveData(responseJsonOnject, affectedConfigTables, affectedSharedTables, affectedStates));

            if( affectedConfigTables.Count > 0 ) {
                if(syncConfigsSignal != null)
                {
                    syncConfigsSignal.Dispatch(affectedConfigTables);
                }
            }

            if( affectedSharedTables.Count > 0 ) {
                if(syncSharedSignal != null)
                {
                    syncSharedSignal.Dispatch(affectedSharedTables);
                }
            }

            if( affectedStates.Count > 0 ) {
                if(syncStatesSignal != null)
                {
                    syncStatesSignal.Dispatch(affectedStates);
                }
            }
            
            OnGetDataComplete();
            DebugLoadingView.SetExtraLoadingInfo("SaveData Done");
            yield return null;
        }

        /// <summary>
        /// Applies a sync reply on the worker thread. It updates the server time and signals the
        /// delta, then saves shared items from listStateData. Next it stores the update markers,
        /// and last it passes InProgress and Updated to SetSyncStatus. Always returns true.
        /// </summary>
        private bool HandleSyncStateResponse(string response)
        {
            ICollection<string> affectedSharedTables = new List<string>();

            JsonData responseJo = JsonMapper.ToObject(response);

            // save updated time
            if(responseJo.Keys.Contains(_keyServerTime))
            {
                var userTimeString = (string)responseJo[_keyServerTime];
                float delta = ServerTimeService.UpdateServerTimeStr(userTimeString);
                GameApplication.Instance.PostLogDebug(LoggerModules.ModelSyncService, "updating time: " + userTimeString);

                if (syncTimeSignal != null)
                    syncTimeSignal.Dispatch(delta);
            }

            // save updated shared data items
            if (responseJo.Keys.Contains(_keySharedData))
            {
                JsonData sharedDataJd = responseJo[_keySharedData];
                foreach(string sharedKey in sharedDataJd.Keys)
                {
                    GameApplication.Instance.PostLogDebug(LoggerModules.ModelSyncService, "Got sharedItem updates for sharedItem: " + sharedKey);
                    JsonData sharedItemsJd = sharedDataJd[sharedKey];
                    // A null table stops the loop over all shared keys, so tables after it in this
                    // reply are not saved.
                    if(sharedItemsJd == null)
                        break;
                    for(int i = 0, iCount = sharedItemsJd.Count; i < iCount; i++)
                    {
                        JsonData sharedItemJd = sharedItemsJd[i];
                        string id = sharedItemJd["id"].ToString();
                        GameApplication.Instance.PostLogDebug(LoggerModules.ModelSyncService, "Saving sharedItem: table=" + sharedKey + " id=" + id + " data=" + sharedItemJd.ToJson());
                        _dal.SaveShared(sharedKey, id, sharedItemJd.ToJson(), true);
                        affectedSharedTables.Add(sharedKey);
                    }
                }
            }

            // save lastStateUpdate + previousLastStateUpdate
			if (responseJo.Keys.Contains(_keyLastStateUpdate))
			{
                string lastStateUpdate = (string)responseJo[_keyLastStateUpdate];
                GameApplication.Instance.PostLogDebug(LoggerModules.ModelSyncService, "Got lastStateUpdate:" + lastStateUpdate);
                _dal.SaveSyncInfo(_keyLastStateUpdate, lastStateUpdate);
				_dal.SaveSyncInfo(_keyPreviousLastStateUpdate, lastStateUpdate);
			}

            // save lastSharedUpdate
			if (responseJo.Keys.Contains(_keyLastSharedUpdate))
			{
                GameApplication.Instance.PostLogDebug(LoggerModules.ModelSyncService, "Got lastSharedUpdate:" + (string)responseJo[_keyLastSharedUpdate]);
                _dal.SaveSyncInfo(_keyLastSharedUpdate, (string)responseJo[_keyLastSharedUpdate]);
			}

			// Listeners get the signal through the dispatcher because this method runs on the
			// worker thread; the list may name a table once per item.
			if (affectedSharedTables.Count > 0 && syncSharedSignal != null) {
                GameApplication.Instance.Dispatcher.Post(() =>
                    {
                        syncSharedSignal.Dispatch(affectedSharedTables);
                    }, 1 /*execute on Unity thread*/);
			}

            _dal.SetSyncStatus(DAL.SyncStatus.InProgress, DAL.SyncStatus.Updated);
            return true;
        }

        /// <summary>
        /// Variant that takes the request result: errors go to HandleErrorResponse and return
        /// false, otherwise the string overload does the work.
        /// </summary>
        private bool HandleSyncStateResponse(ConnectionHandler.RequestResult result, string response)
        {
            GameApplication.Instance.PostLogDebug(LoggerModules.ModelSyncService, string.Format("handling sync response: result={0}; response={1}", result, response));
            if( result != ConnectionHandler.RequestResult.Ok ) {
                HandleErrorResponse(ConnectionHandler.RequestType.SyncData, result, response);
                return false;
            }
            return HandleSyncStateResponse(response);
       }

        #endregion

        #region Handling resume from minimize

        /// <summary>
        /// End of the login phase: signals that the data is loaded, enters Connected and counts a
        /// session.
        /// </summary>
        private void OnGetDataComplete()
        {
            GamePhaseLoadedUtil.DispatchPhaseEvent("LoginPhaseComplete");
            DispatchIfNotNull(getDataCompletedSignal);
            _syncState = SyncLoopState.Connected;
            SessionCount.IncreaseSessionCount();
        }

        /// <summary>
        /// Called after a short background stay: lifts the input block set by OnResume, notifies
        /// listeners and syncs almost at once.
        /// </summary>
        private void Resume()
        {
            SceneEventsBlockerView.ToggleBlock(false);
            ModelSyncResumeEvent();
            DispatchIfNotNull(modelSyncResumeSignal);

            ForceImmediateSync();
        }

        #endregion

        #region Force sync

        /// <summary>
        /// Sets Connected whatever the current state and flags an immediate sync. For example,
        /// after a resume the loop enters Connected, the wait ends after its first 0.2 s slice
        /// because of the flag, and TrySyncDataCoro runs.
        /// </summary>
        public void ForceImmediateSync()
        {
            _immediateSync = true;
            _syncState = SyncLoopState.Connected;
        }

        #endregion

        #region Error/exit

        /// <summary>
        /// Maps a failed request to a disconnect reason, dialog text and button action, then
        /// updates the loop state; requestType does not change the outcome. Most cases park the
        /// loop in DisconnectedOnHold with a Try Again or Reload button that calls
        /// ResumeConnectionAfterHold.
        /// </summary>
        public void HandleErrorResponse(ConnectionHandler.RequestType requestType, ConnectionHandler.RequestResult result, string response)
        {
            string errorTitle = "Error";
            string dialogText = string.Empty;
            string buttonText = string.Empty;
            // isDebug decides whether a dialog is shown at the end; shouldRelogin keeps a state
            // that a case has already set.
            bool isDebug = true;
            bool shouldRelogin = false;
            bool hasCloseButton = true;

            Action action = null;

            switch( result ) {
                case ConnectionHandler.RequestResult.NoInternet:
                    _flowDisconnectReason = FlowDisconnectReason.NoInternet;
                    errorTitle = "Connection Error";
                    dialogText = "Unable to connect with server.\n" +
                        "Check your internet connection and try again";
                    buttonText = "Try Again";
                    hasCloseButton = false;
                    action = ResumeConnectionAfterHold;
                    break;
                case ConnectionHandler.RequestResult.CantReachServer:
                    errorTitle = "Connection Error";
                    dialogText = "Unable to connect with server.\n" +
                        "Please try again";
                    buttonText = "Try Again";
                    _flowDisconnectReason = FlowDisconnectReason.CantReachServer;
                    hasCloseButton = false;
                    action = ResumeConnectionAfterHold;
                    break;
                case ConnectionHandler.RequestResult.TimeOut:
                    errorTitle = "Connection Error";
                    dialogText = "Unable to connect with server.\n" +
                        "Please try again(timeout)";
                    buttonText = "Try Again";
                    _flowDisconnectReason = FlowDisconnectReason.CantReachServer;
                    hasCloseButton = false;
                    action = ResumeConnectionAfterHold;
                    break;
                // buttonText is empty, so ShowErrorDialog adds no button even though an action is
                // set, and there is no close button either.
                case ConnectionHandler.RequestResult.InternalServerError:
                    _flowDisconnectReason = FlowDisconnectReason.ServerInternalError;
                    errorTitle = "Server under maintenance";
                    dialogText = "Server is under maintenance.\n" +
                        "Please try again later.";
                    buttonText = string.Empty;
                    hasCloseButton = false;
                    action = ResumeConnectionAfterHold;
                    break;
                case ConnectionHandler.RequestResult.UnAuthorized:
                    errorTitle = "Progress Detected";
                    dialogText = "You have been playing on another device.\n" +
                                 "Please reload game to load your progress";
                    buttonText = "Reload";
                    _flowDisconnectReason = FlowDisconnectReason.ExpiredToken;
                    hasCloseButton = false;
                    action = ResumeConnectionAfterHold;
                    break;

                // The body holds an error object with a code and a message; the code picks the
                // case.
                case ConnectionHandler.RequestResult.OkWithErrorInside:
                    JsonData jd = JsonMapper.ToObject(response);
                    JsonData errorData = jd[_keyError];
                    ServerErrorData deser = JsonMapper.ToObject<ServerErrorData>(errorData.ToJson());
                    // Token Required leads to a direct relogin below, with no dialog and no
                    // disconnect signal.
                    if( deser.code == 400 && deser.message == "Token Required" ) {
                        _flowDisconnectReason = FlowDisconnectReason.NoToken;
                        hasCloseButton = false;
                        action = ResumeConnectionAfterHold;
                    } else if( deser.code == 401 ) {
                        _flowDisconnectReason = FlowDisconnectReason.ExpiredToken;
                        errorTitle = "Progress Detected";
                        dialogText = "You have been playing on another device. Please reload game to load your progress";
                        buttonText = "Reload";
                        hasCloseButton = false;
                        action = ResumeConnectionAfterHold;
                    } else if( deser.code == 410 ) {
                        _flowDisconnectReason = FlowDisconnectReason.ExpiredToken;
                        errorTitle = "Token expired";
                        dialogText = "Your session is expired, please re-login.";
                        buttonText = "Reload";
                        hasCloseButton = false;

                        action = ResumeConnectionAfterHold;
                    }
                    else if (deser.code == 17)
                    {
                        _flowDisconnectReason = FlowDisconnectReason.ClientUpdateStarted;
                        errorTitle = "New version";
                        dialogText = "Hi :) please upgrade your version,\nwe promise it's worth it!";
                        buttonText = "Update";
                        action = GoToStore;
                        hasCloseButton = false;
                    }
                   
					else if (deser.code == 517) {
						_flowDisconnectReason = FlowDisconnectReason.ClientUpdateStarted;
						errorTitle = "New version";
						dialogText = "Hi :) please upgrade your version,\nwe promise it's worth it! ";
						buttonText = "Update";
						action = GoToStore;
						hasCloseButton = false;
					}
                    else if (deser.code == 18)
                    {
                        // Maintenance sets no action and no button text, and turns the close
                        // button off, so the dialog has no buttons.
                        _flowDisconnectReason = FlowDisconnectReason.ServerMaintenance;
                        errorTitle = "Server under maintenance";
                        dialogText = "Server is under maintenance.\n" +
                            "Please try again later.";
                        buttonText = string.Empty;
                        hasCloseButton = false;
                    }
                    else if(deser.code == 514)
                    {
                        // SwitchUserAndRestartFlow has already set LoggingIn, shouldRelogin keeps
                        // it, and isDebug false skips the dialog. The disconnect signal still
                        // fires with whatever reason was set last.
                        Logger.LogError(LoggerModules.ModelSyncService, "HandleErrorResponse() - PlayerId " + PlayerId.Get("0") + " not found on server => staring new game");
                        // not an error - we just don't have a player id on this server => start over
                        isDebug = false;
                        shouldRelogin = true;
                        SwitchUserAndRestartFlow("0", false, false);
                    }
                    else if (deser.code == 1404)
                    {
                        // The dialog is shown only in development builds, with a close button and
                        // no action.
                        Logger.LogWarning(LoggerModules.ModelSyncService, "HandleErrorResponse() - random player not found on server: " + deser.ToString());
                        errorTitle = "Server error";
                        dialogText = deser.ToString();
                        isDebug = Debug.isDebugBuild;
                        hasCloseButton = true;
                    }
                    else {
                        // The reload text has no action, so no button is added and the default
                        // close button remains.
                        _flowDisconnectReason = FlowDisconnectReason.ServerInternalError;
                        errorTitle = "Internal Server Error";
                        dialogText = "error " + deser.ToString();
                        buttonText = "reload";
                    }
                    break;
            }

            // Checked after the switch, so a NoToken reason left over from an earlier error also
            // takes this path when the current case sets no reason.
            if(_flowDisconnectReason == FlowDisconnectReason.NoToken)
            {
                _syncState = SyncLoopState.LoggingIn;
                return;
            }
            if(!shouldRelogin)
            {
                _syncState = SyncLoopState.DisconnectedOnHold;
            }

            // Sent for every error except NoToken, including codes 514 and 1404.
            if (connectionDisconnectedSignal != null)
                connectionDisconnectedSignal.Dispatch(_flowDisconnectReason);

            
            if (isDebug)
            {
                ShowErrorDialog(errorTitle, dialogText, buttonText, action, hasCloseButton);
            }
        }

        /// <summary>
        /// A button is added only when both text and action exist, and in that case the close
        /// button is removed.
        /// </summary>
        public void ShowErrorDialog(string title, string message, string buttonText, Action buttonAction, bool hasCloseButton)
        {
            GeneralDialogData dialogData = new GeneralDialogData();
            dialogData.title = title;
            dialogData.message = message;
            dialogData.hasCloseButton = hasCloseButton;
            if (!StringExtensions.IsNullOrEmpty( buttonText ) && buttonAction != null ) {
                dialogData.hasCloseButton = false;

                if (_flowDisconnectReason == FlowDisconnectReason.ClientUpdateStarted)
                {
                    dialogData.buttons.Add( new DialogButtonData( buttonText, buttonAction ) );
                }
                else
                {
                    dialogData.buttons.Add( new DialogButtonData( buttonText, buttonAction ) );
                }
            }
            _generalDialog.Show(dialogData, true);
        }

        /// <summary>
        /// Opens the store page, then quits the app.
        /// </summary>
        public void GoToStore()
        {
            UnityEngine.Application.OpenURL(VersionInfo.StoreUrl);
            UnityEngine.Application.Quit();
        }
        /// <summary>
        /// Shows no buttons; the app quits after two seconds whatever the player does.
        /// </summary>
        public void ShowRestartDialog(bool replaceServer=false)
        {
            GeneralDialogData dialogData = new GeneralDialogData();
            dialogData.title = replaceServer ? "Server switch" : "User switch";
            dialogData.message = "You must restart the game";
            dialogData.hasCloseButton = false;
            _generalDialog.Show(dialogData, true);

            LeanTween.delayedCall(2.0f, ApplicationUtils.Quit);
        }


        /// <summary>
        /// Target of most error buttons: restarts from login and signals the relogin.
        /// </summary>
        public void ResumeConnectionAfterHold()
        {
            _syncState = SyncLoopState.LoggingIn;
            DispatchIfNotNull(modelSyncReloginSignal);
        }

		/// <summary>
		/// Lets the player pick a server; each choice calls DebugChangeServer, and Continue runs an
		/// empty handler.
		/// </summary>
		public void DebugChangeServerOnErrorDialog()
		{
			GeneralDialogData dialogData = new GeneralDialogData();
			dialogData.title = "Debug change server";
			dialogData.message = "Unknown server error. Debug mode only - switch server";
			dialogData.hasCloseButton = false;
			dialogData.buttons.Add( new DialogButtonData( "QA", DebugPanicConnectQA ) );
			dialogData.buttons.Add( new DialogButtonData( "Content", DebugPanicConnectDevContent ) );
			dialogData.buttons.Add( new DialogButtonData( "Dev Client", DebugPanicConnectDevClient ) );
			dialogData.buttons.Add( new DialogButtonData( "Dev Server", DebugPanicConnectDevServer ) );
            dialogData.buttons.Add(new DialogButtonData("Continue", DebugPanicContinue));
            
            _generalDialog.Show(dialogData, true);
		}

		public void DebugPanicConnectQA()
		{
			DebugChangeServer("QA");
		}

		public void DebugPanicConnectDevContent()
		{
			DebugChangeServer("Dev (Content)");
		}

		public void DebugPanicConnectDevClient()
		{
			DebugChangeServer("Dev (Client)");
		}

		public void DebugPanicConnectDevServer()
		{
			DebugChangeServer("Dev (Server)");
		}

        public void DebugPanicContinue()
        {
        }

		/// <summary>
		/// Runs only when ConnectionHandler accepts the name. It clears cached configs, resets the
		/// config marker to the baseline, drops the player and shows the restart dialog through the
		/// debug switch path.
		/// </summary>
		public void DebugChangeServer(string serverName)
		{
			if(_connectionHandler.ChangeServer(serverName))
			{
                if(clearConfigsSignal != null)
                {
                    clearConfigsSignal.Dispatch();
                }
                // ResetPlayerData leaves this marker alone, so it is reset here too.
                _dal.SaveSyncInfo(_keyLastConfigUpdate, "2015-01-01T12:00:00Z");
				SwitchUserAndRestartFlow("0", true, true);
			}
		}

		#endregion
	}
}
