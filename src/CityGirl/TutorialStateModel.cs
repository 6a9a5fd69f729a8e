/*
 * Keeps the saved tutorial progress: the active tutorial id, its current step index and scene, the
 * lists of started and finished tutorials, and a reward built up during the current step.
 * ValidateInit repairs the saved data, subscribes the inbound signals and resumes a saved
 * tutorial; StartTutorial begins a new one. On each scene start, CheckTutorialOnSceneChange uses
 * _playerInSceneOfActiveTutorialStep to decide whether to activate or deactivate the current step.
 * ActivateTutorialStep dispatches one outbound signal chosen by the step's type. Handlers report
 * back through TutorialStepEnded, which fetches the next step from tutorialStepConfigModel and
 * calls HandleTutorialEnd once no next step is returned.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using TabTale.SceneManager;
using TabTale;
using System;

namespace TabTale.CityGirl
{
    public class TutorialStateModel : StateModel<TutorialStateData>
    {
        /// <summary>
        /// Total step count of the active tutorial, used as the denominator in progress reports. It
        /// is set in ValidateCurrentTutorial, StartTutorial and DebugResetTutorials.
        /// </summary>
        private int _currentTutorialSteps;
        /// <summary>
        /// Set to true when CheckTutorialOnSceneChange finds the player in the current step's scene
        /// and activates the step. It is cleared on leaving that scene, when TutorialStepEnded
        /// moves to a step in another scene, and when a tutorial ends. Its value picks which branch
        /// CheckTutorialOnSceneChange takes.
        /// </summary>
        private bool _playerInSceneOfActiveTutorialStep;
        /// <summary>
        /// Config of the step being shown. It becomes null when TutorialStepEnded runs past the
        /// last step. IsTutorialActiveInCurrentScene, CheckTutorialOnSceneChange and
        /// TutorialStepBack read it without a null check, so it must be set whenever a tutorial
        /// outside FTUE, ChooseName and DailyGift is active.
        /// </summary>
        public TutorialStepConfigData currentStepData;
        
        public TutorialStateModel()
        {
        }

        #region Injection
        /// <summary>
        /// Source of every step definition used here: current step by index, next step, step by
        /// type, step counts and name validation.
        /// </summary>
        [Inject] public TutorialStepConfigModel tutorialStepConfigModel { get; set; }
        [Inject] public JobStateModel jobStateModel { get; set; }
        [Inject] public RewardConfigModel rewardConfigModel { get; set; }

        /// <summary>
        /// CheckTutorialOnSceneChange listens here while a tutorial is running.
        /// ActivateTutorialOnFirstSceneLoad listens here after DebugResetTutorials.
        /// </summary>
        [Inject] public StartSceneSignal sceneStartedSignal { get; set; }

        // Direct steps
        [Inject] public PlayerStateModel playerStateModel { get; set; }
        /// <summary>
        /// CancelAccumulatedReward and the FirstSteps repair in ValidateInit change balances
        /// directly through these models.
        /// </summary>
        [Inject] public CurrencyStateModel currencyStateModel { get; set; }
        [Inject] public CollectibleStateModel collectibleStateModel { get; set; }

        [Inject] public TabTale.SceneManager.ISceneManager sceneManager { get; set; }

        // Signals
        [Inject] public TutorialStepInitPhotoStudioSceneSignal tutorialStepInitPhotoStudioSceneSignal { get; set; }
        /// <summary>
        /// These scene-init signals are dispatched only by ActivateTutorialOnFirstSceneLoad, one
        /// per step scene. The step itself is activated later, when initTutorialStepEndedSignal
        /// reaches TutorialStepInitSceneEnded.
        /// </summary>
        [Inject] public TutorialStepInitHomeSceneSignal tutorialStepInitHomeSceneSignal { get; set; }
        [Inject] public TutorialStepInitMapSceneSignal tutorialStepInitMapSceneSignal { get; set; }
        [Inject] public TutorialStepInitMallSceneSignal tutorialStepInitMallSceneSignal { get; set; }
        [Inject] public TutorialStepInitShopSceneSignal tutorialStepInitShopSceneSignal { get; set; }
        [Inject] public TutorialStepInitBeautySalonSceneSignal tutorialStepInitBeautySalonSceneSignal { get; set; }
        [Inject] public TutorialStepInitCaffeSceneSignal tutorialStepInitCaffeSceneSignal { get; set; }

        /// <summary>
        /// Each of the signals from here to the party group matches one step type string in
        /// ActivateTutorialStep's switch.
        /// </summary>
        [Inject] public TutorialStepConversationSignal tutorialStepConversationSignal { get; set; }
        [Inject] public TutorialStepActionButtonSignal tutorialStepActionButtonSignal { get; set; }
        [Inject] public TutorialStepWaitForPickupSignal tutorialStepWaitForPickupSignal { get; set; }
        [Inject] public TutorialStepActionButtonScrollSignal tutorialStepActionButtonScrollSignal { get; set; }
        [Inject] public TutorialStepModalClosedSignal tutorialStepModalClosedSignal { get; set; }
        [Inject] public TutorialStepModalSignal tutorialStepModalSignal { get; set; }
        [Inject] public TutorialStepChangeSceneSignal tutorialStepChangeSceneSignal { get; set; }
        [Inject] public TutorialStepMapSignal tutorialStepMapSignal { get; set; }
        [Inject] public TutorialStepViewOutfitSignal tutorialStepViewOutfitSignal { get; set; }
        [Inject] public TutorialStepRotateAvatarSignal tutorialStepRotateAvatarSignal { get; set; }
        [Inject] public TutorialStepBuyOutfitSignal tutorialStepBuyOutfitSignal { get; set; }
        [Inject] public TutorialStepOpenClosetSignal tutorialStepOpenClosetSignal { get; set; }
        [Inject] public TutorialStepSelectOutfitSignal tutorialStepSelectOutfitSignal { get; set; }
        [Inject] public TutorialStepCloseClosetSignal tutorialStepCloseClosetSignal { get; set; }
        [Inject] public TutorialStepChooseUserNameSignal tutorialStepChooseUserNameSignal { get; set; }
        [Inject] public TutorialStepPlayerNameConversationSignal tutorialStepPlayerNameConversationSignal { get; set; }
        [Inject] public TutorialStepStartJobSignal tutorialStepStartJobSignal { get; set; }
        [Inject] public TutorialStepDelaySignal tutorialStepDelaySignal { get; set; }
        [Inject] public TutorialStepScrollToStartSignal tutorialStepScrollToStartSignal { get; set; }
        [Inject] public TutorialStepMapScrollSignal tutorialStepMapScrollSignal { get; set; }
        [Inject] public TutorialStepMapHighlightBuildingSignal tutorialStepMapHighlightBuildingSignal { get; set; }
        [Inject] public TutorialStepSkillConversationSignal tutorialStepStartConversationSignal { get; set; }
        [Inject] public TutorialStepSelfieSignal tutorialStepSelfieSignal { get; set; }
        [Inject] public TutorialStepReloadSceneSignal tutorialStepReloadSceneSignal { get; set; }

        // PARTY TUT
        [Inject] public TutorialStepConnectToFacebookSignal tutorialStepConnectToFacebookSignal { get; set; }
        [Inject] public TutorialStepPartyBtnTapSignal tutorialStepCreatePartyBtnTapSignal { get; set; }
        [Inject] public TutorialStepPartyStepBtnTapSignal tutorialStepPartyStepBtnTapSignal { get; set; }
        [Inject] public TutorialStepPartyInviteFriendsSignal tutorialStepPartyInviteFriendsSignal { get; set; }
        [Inject] public TutorialStepPartyStartPartyBtnSignal tutorialStepPartyStartPartyBtnSignal { get; set; }
        [Inject] public TutorialStepPartyOutfitSignal tutorialStepPartyOutfitSignal { get; set; }
        [Inject] public TutorialStepPartyCollectRewardSignal tutorialStepPartyCollectRewardSignal { get; set; }

        [Inject] public TutorialStepSkillButtonSignal tutorialStepSkillButtonSignal { get; set; }

        /// <summary>
        /// Inbound signal handled by TutorialStepEnded, which advances the tutorial. ValidateInit
        /// subscribes it together with the next two.
        /// </summary>
        [Inject] public TutorialStepEndedSignal tutorialStepEndedSignal { get; set; }
        /// <summary>
        /// Inbound signal: TutorialStepInitSceneEnded activates the step once a scene-init handler
        /// has finished.
        /// </summary>
        [Inject] public TutorialStepInitSceneEndedSignal initTutorialStepEndedSignal { get; set; }
        [Inject] public TutorialStepBackSignal tutorialStepBackSignal { get; set; }

        /// <summary>
        /// Outbound signals for progress, step deactivation and tutorial completion. The data in
        /// them comes from _data and _currentTutorialSteps.
        /// </summary>
        [Inject] public TutorialProgressSignal tutorialProgressSignal { get; set; }
        [Inject] public DeactivateTutorialstepSignal deactivateTutorialstepSignal { get; set; }
        [Inject] public TutorialFinishedSignal tutorialFinishedSignal { get; set; }
        [Inject] public CleanTutorialUISignal cleanTutorialUISignal { get; set; }
        [Inject] public TutorialShowDailyGiftInHudSignal tutorialShowDailyGiftInHudSignal { get; set; }
        [Inject] public TutorialShowDailyGiftPanelHandsSignal tutorialShowDailyGiftPanelHandsSignal { get; set; }
        [Inject] public TutorialStepSignal tutorialStepSignal { get; set; }
        [Inject] public TutorialGoVisitSignal tutorialGoVisitSignal { get; set; }
        [Inject] public TutorialVisitSelfieSignal tutorialVisitSelfieSignal { get; set; }
        /// <summary>
        /// Subscribed only in ValidateInit, and only when a tutorial is already active at that
        /// point. StartTutorial does not subscribe it.
        /// </summary>
        [Inject] public ForceEndCurrentTutorialSignal forceEndCurrentTutorialSignal { get; set; }

        #endregion Injection

        #region exposed properties
        /// <summary>
        /// True only for FTUE and ChooseName. Returns false when data or the active id is null. An
        /// empty id after a tutorial ends also yields false.
        /// </summary>
        public bool IsTutorialMandatory
        {
            get
            {
                if (_data == null)
                    return false;

                if (_data.activeTutorial == null)
                    return false;

                return (_data.activeTutorial == "FTUE" || 
                        _data.activeTutorial == "ChooseName");
            }
        }

        public bool IsDailyGiftTutorialActive
        {
            get
            {
                if (_data == null)
                    return false;

                if (_data.activeTutorial == null)
                    return false;
                return (_data.activeTutorial == "DailyGift");
            }
        }

        public bool IsVisitutorialActive
        {
            get
            {
                if (_data == null)
                    return false;

                if (_data.activeTutorial == null)
                    return false;
                return (_data.activeTutorial == "Visit");
            }
        }

        /// <summary>
        /// Returns null when no data, active id or step config is present. After the last step
        /// ends, currentStepData is null, so this returns null.
        /// </summary>
        public string CurrentTutorialScene
        {
            get 
            { 
                if (_data == null || _data.activeTutorial == null || currentStepData == null)
                    return null;

                return currentStepData.scene;
            }
        }
        #endregion exposes properties

        #region init and tut flow
        /// <summary>
        /// Runs when the model is initialised. The order matters: the FirstSteps repair creates
        /// startedTutorials itself because it runs before the null checks further down. Listeners
        /// are added before ValidateCurrentTutorial subscribes the scene listener.
        /// </summary>
        protected override bool ValidateInit()
        {
            // Just in case we have any cheater around
            if (_data.activeTutorial == "FirstSteps")
            {
                // A saved FirstSteps run is moved to FTUE and restarted from the step the config
                // returns for index 0. The player is then set to level 1, and the whole cash and
                // diamond balances are passed to the decrease calls.
                _data.activeTutorial = "FTUE";

                // Clean and move to the last tut step
                if (_data.startedTutorials == null)
                    _data.startedTutorials = new List<string>();
                _data.startedTutorials.Remove("FirstSteps");

                // The index stored is the one carried by the returned step, not the 0 that was
                // passed in.
                currentStepData = tutorialStepConfigModel.GetTutorialCurrentStep(_data.activeTutorial, 0);
                _data.tutorialStep = currentStepData.index;
                _data.scene = currentStepData.scene;

                Save();

                playerStateModel.DebugSetLevel(1, true);
                // Each decrease call receives the current balance read just before it.
                currencyStateModel.DecreaseCash(currencyStateModel.GetState().cash);
                currencyStateModel.DecreaseDiamonds(currencyStateModel.GetState().diamonds);
            } 

            // Just make sure nothing in the data base is messed up
            if (_data.scene == "StreetFashion")
            {
                // Only the stored scene in _data is rewritten. Step configs that name
                // StreetFashion are still matched by the TutorialSceneNames switch.
                _data.scene = "URURBAN_f1";
                Save();
            }

            //register to signals
            tutorialStepEndedSignal.AddListener(TutorialStepEnded);
            initTutorialStepEndedSignal.AddListener(TutorialStepInitSceneEnded);
            tutorialStepBackSignal.AddListener(TutorialStepBack);

            // Null lists are replaced here, so that Contains and Add in the rest of the class do
            // not throw.
            if (_data.finishedTutorials == null)
                _data.finishedTutorials = new List<string>();

            if (_data.startedTutorials == null)
                _data.startedTutorials = new List<string>();
                
            if (!string.IsNullOrEmpty(_data.activeTutorial))
            {
				// Only a tutorial that is active at init can be force-ended through the signal.
				forceEndCurrentTutorialSignal.AddListener (ForceEndTutorial);
                ValidateCurrentTutorial();
            }

            return true;
        }

		/// <summary>
		/// Marks the active tutorial as finished through HandleTutorialEnd, then switches to the
		/// current scene again so it restarts.
		/// </summary>
		private void ForceEndTutorial()
		{
			HandleTutorialEnd ();

            sceneManager.SwitchScene(sceneManager.CurrentScene);
		}

        /// <summary>
        /// Resumes a tutorial saved as active. It first rolls back a reward left over from a step
        /// that never finished, then reloads the step, the step total and the scene listener. The
        /// index corrections made here are not saved by this method.
        /// </summary>
        private void ValidateCurrentTutorial()
        {
            //if player was closed the game during reward a rich panel show, the reward information
            //should be rolledback.
            if (_data.accumulatedStepReward != null && _data.accumulatedStepReward.rewardItems.Count() > 0)
                CancelAccumulatedReward();

            // A saved step of 0 is read as step 1 when resuming. StartTutorial, by contrast, asks
            // the config for step 0.
            if (_data.tutorialStep == 0)
                _data.tutorialStep = 1;

            currentStepData = tutorialStepConfigModel.GetTutorialCurrentStep(_data.activeTutorial, _data.tutorialStep);
            // The config may return a step other than the one asked for. If the step returned for
            // saved index 7 carries index 8, then 8 becomes the stored step.
            if (currentStepData.index != _data.tutorialStep)
                _data.tutorialStep = currentStepData.index;

            _currentTutorialSteps = tutorialStepConfigModel.CountSteps(_data.activeTutorial);
            // From here on, every scene start runs CheckTutorialOnSceneChange. That call is what
            // activates the resumed step once its scene loads.
            sceneStartedSignal.AddListener(CheckTutorialOnSceneChange);
        }

        //rewarded items added only if the steps is changed. this method will save the gained steps if the player
        // closed the game during reward of the tutorial step
        public void CancelAccumulatedReward()
        {
            // Each item is subtracted from the balance its type names, using its value. Types not
            // listed in the switch are skipped. CollectibleItems uses only the first collectible
            // id. Items were merged by type when they were added, so each type appears here at
            // most once.
            foreach (RewardItemData rewardItem in _data.accumulatedStepReward.rewardItems)
            {
                switch (rewardItem.type)
                {
                    case "Cash":
                        currencyStateModel.DecreaseCash(rewardItem.value);
                        break;
                    case "Diamonds":
                        currencyStateModel.DecreaseDiamonds(rewardItem.value);
                        break;
                    case "XP":
                        playerStateModel.DebugDecreaseXp(rewardItem.value);
                        break;
                    case "Followers":
                        playerStateModel.LoseFollowers(rewardItem.value, true);
                        break;
                    case "CollectibleItems":
                        collectibleStateModel.ReduceCollectible(rewardItem.collectibleIds[0], rewardItem.value);
                        break;
                }
            }
            // Resetting to an empty config means ValidateCurrentTutorial's Count check finds
            // nothing to cancel the next time.
            _data.accumulatedStepReward = new RewardConfigData();
        }

        public bool IsFirstTutorialComplete()
        {
            // Requires ValidateInit to have run, because finishedTutorials is only made non-null
            // there. Either id in the finished list counts.
            return _data.finishedTutorials.Contains("FTUE") || _data.finishedTutorials.Contains("FirstSteps");
        }

        public bool IsDailyGiftTutorialComplete()
        {
            return _data.finishedTutorials.Contains("DailyGift");
        }

        public bool DidVisitTutorialStarted()
        {
            // A tutorial enters startedTutorials on its first ActivateTutorialStep, not when
            // StartTutorial is called.
            return _data.startedTutorials.Contains("Visit");
        }

        public bool IsVisitTutorialComplete()
        {
            return _data.finishedTutorials.Contains("Visit");
        }

        public string GetActiveTutorialName()
        {
            // Returns an empty string instead of null, so callers can compare without a null
            // check. After a tutorial ends, the active id is already empty.
            if (_data.activeTutorial == null)
                return string.Empty;

            return _data.activeTutorial;
        }

        /// <summary>
        /// Dispatches a step deactivation only for FTUE, ChooseName and CreateParty. The other
        /// tutorials are left as they are on a restart sync.
        /// </summary>
        protected override void OnRestartSync()
        {
            if (_data.activeTutorial == "FTUE" ||
               _data.activeTutorial == "ChooseName" ||
               _data.activeTutorial == "CreateParty")
            {
                deactivateTutorialstepSignal.Dispatch();
            }
        }

        /// <summary>
        /// Guards run in order: already started, another tutorial active, unknown id. Calling it
        /// twice with the same id before the first step activates returns quietly at the active
        /// check, because the started list only fills on activation.
        /// </summary>
        public void StartTutorial(string id)
        {
            if (_data.startedTutorials.Contains(id)) 
                return;

            if (!string.IsNullOrEmpty(_data.activeTutorial)) 
            {
                if (_data.activeTutorial != id)
                    Logger.LogError(_loggerModule, "StartTutorial called with id=" + id + ", while another tutorial is active (id=" + _data.activeTutorial + "). Ignoring call.");

                return;
            }

            if (!tutorialStepConfigModel.ValidateTutorialName(id))
            {
                Logger.LogError(_loggerModule, "StartTutorial called with illegal id=" + id + ". Ignoring call.");
                return;
            }

            _data.activeTutorial = id;
            // Step 0 is requested, and the returned step's index and scene are stored and saved
            // before any scene check.
            currentStepData = tutorialStepConfigModel.GetTutorialCurrentStep(id, 0);
            _currentTutorialSteps = tutorialStepConfigModel.CountSteps(id);

            _data.tutorialStep = currentStepData.index;
            _data.scene = currentStepData.scene;
            
            Save();

            // Runs the scene check at once, so a player already in the step's scene sees the step
            // without waiting for a scene change.
            CheckTutorialOnSceneChange(sceneManager.CurrentScene);
            
            // Removing before adding keeps a single subscription. The listener may already be
            // present from ValidateInit, or because FTUE's HandleTutorialEnd leaves it in place.
            sceneStartedSignal.RemoveListener(CheckTutorialOnSceneChange);
            sceneStartedSignal.AddListener(CheckTutorialOnSceneChange);
        }
       
        /// <summary>
        /// Subscribed only by DebugResetTutorials. It ignores Init and loading scenes, then
        /// unsubscribes itself, so it acts on the first real scene only. It hands the step to a
        /// scene-init signal, or activates it directly.
        /// </summary>
        private void ActivateTutorialOnFirstSceneLoad(string scene)
        {
            if (scene == "Init" || scene == "LoadingScene" || SceneUtils.IsLoadingScene(scene))
                return;

            sceneStartedSignal.RemoveListener(ActivateTutorialOnFirstSceneLoad);

            // A WaitForPickup step is passed over here. Only currentStepData moves to the
            // following step; _data.tutorialStep keeps its value.
            if (currentStepData.type == "WaitForPickup")
            {
                currentStepData = tutorialStepConfigModel.GetTutorialNextStep(_data.activeTutorial, _data.tutorialStep);
            }

            // Scenes without a case fall to the default and activate the step at once. This
            // includes Gym, empty scenes and any other name.
            switch (currentStepData.scene)
            {
                case TutorialSceneNames.PhotoStudio : 
                    tutorialStepInitPhotoStudioSceneSignal.Dispatch(currentStepData);
                    break;
                case TutorialSceneNames.Home : 
                    tutorialStepInitHomeSceneSignal.Dispatch(currentStepData);
                    break;
                case TutorialSceneNames.Map : 
                    tutorialStepInitMapSceneSignal.Dispatch(currentStepData);
                    break;
                case TutorialSceneNames.Mall : 
                    tutorialStepInitMallSceneSignal.Dispatch(currentStepData);
                    break;
                case TutorialSceneNames.StreetFashion : 
                    tutorialStepInitShopSceneSignal.Dispatch(currentStepData);
                    break;
                case TutorialSceneNames.BeautySalon : 
                    tutorialStepInitBeautySalonSceneSignal.Dispatch(currentStepData);
                    break;
                case TutorialSceneNames.Caffe : 
                    tutorialStepInitCaffeSceneSignal.Dispatch(currentStepData);
                    break;
                default : 
                    ActivateTutorialStep();
                    break;
            }


        }

        /// <summary>
        /// The flag splits two cases. When already shown in the step's scene, leaving that scene
        /// deactivates the step, and starting the same scene again re-activates it. Otherwise the
        /// step activates once its scene, or any scene if the step names none, starts. For example,
        /// a step in Map is skipped when Home starts and shown when Map starts.
        /// </summary>
        private void CheckTutorialOnSceneChange(string scene)
        {
            //Is active or not?
            if (_playerInSceneOfActiveTutorialStep)
            {
                if (currentStepData.scene != scene)
                {
                    _playerInSceneOfActiveTutorialStep = false;
                    deactivateTutorialstepSignal.Dispatch();
                }
                else if(!string.IsNullOrEmpty(_data.activeTutorial))
                {
                    // Hands input to the tutorial controller if the loaded scene has a
                    // SceneControllerSwitch. Scenes without one skip this step.
                    SceneControllerSwitch sceneSwitchController = UnityEngine.Object.FindObjectOfType<SceneControllerSwitch>();
                    if(sceneSwitchController != null)
                        sceneSwitchController.SetActiveController(ControllerById.ControllerIds.Tutorial);

                    ActivateTutorialStep();
                }
            }
            else
            {
                // For FTUE, ChooseName and DailyGift this check is always true, so the scene test
                // on the next line alone decides. Other tutorials compare against
                // sceneManager.CurrentScene rather than the scene argument.
                if (IsTutorialActiveInCurrentScene)
                {
                    if (string.IsNullOrEmpty(currentStepData.scene) || currentStepData.scene == scene)
                    {
                        _playerInSceneOfActiveTutorialStep = true;

                        SceneControllerSwitch sceneSwitchController = UnityEngine.Object.FindObjectOfType<SceneControllerSwitch>();
                        if(sceneSwitchController != null)
                            sceneSwitchController.SetActiveController(ControllerById.ControllerIds.Tutorial);

                        ActivateTutorialStep();
                    }
                }
            }
        }
        #endregion

        #region step flow

        [Inject]
        public TutorialBorrowSignal tutorialBorrowSignal { get; set; }
        /// <summary>
        /// Dispatches the current step to the handler for its type. Unknown types dispatch nothing,
        /// so the tutorial then waits with no visible step. Callers include the scene check, the
        /// init-end signal, the delayed call in TutorialStepEnded and TutorialStepBack.
        /// </summary>
        public void ActivateTutorialStep()
        {
            if (currentStepData == null) return;

            // Every activation clears the accumulated reward. Reward gathered by
            // AddToAccumulatedReward therefore only covers the current activation.
            _data.accumulatedStepReward = new RewardConfigData();

            if (!_data.startedTutorials.Contains(_data.activeTutorial))
            {
                // The first activation of a tutorial reports 0 of _currentTutorialSteps and
                // records it as started. Later activations skip this, because the id is then in
                // the list.
                tutorialProgressSignal.Dispatch(new TutorialProgressData(_data.activeTutorial, 0, _currentTutorialSteps));

                _data.startedTutorials.Add(_data.activeTutorial);

                Save();
            }

            //Default
            switch (currentStepData.type)
            {
                // The three conversation types share one signal and differ only in the
                // TutorialConversationExtraData they pass.
                case "Conversation":
                    tutorialStepConversationSignal.Dispatch(currentStepData, new TutorialConversationExtraData(false));
                    break;
                case "ExpandConversation":
                    tutorialStepConversationSignal.Dispatch(currentStepData, new TutorialConversationExtraData(true));
                    break;
                case "FirstOptionEnabledConversation":
                    tutorialStepConversationSignal.Dispatch(currentStepData, new TutorialConversationExtraData(true, 0));
                    break;
                case "Borrow":
                    tutorialBorrowSignal.Dispatch(currentStepData);
                    break;
                case "ActionButton":
                    tutorialStepActionButtonSignal.Dispatch(currentStepData);
                    break;
                case "WaitForPickup":
                    tutorialStepWaitForPickupSignal.Dispatch(currentStepData);
                    break;
                case "ActionButtonScroll":
                    tutorialStepActionButtonScrollSignal.Dispatch(currentStepData);
                    break;
                case "ModalClosed":
                    tutorialStepModalClosedSignal.Dispatch(currentStepData);
                    break;
                case "Modal":
                    tutorialStepModalSignal.Dispatch(currentStepData);
                    break;
                case "ChangeScene":
                    tutorialStepChangeSceneSignal.Dispatch(currentStepData);
                    break;
                case "Map":
                    tutorialStepMapSignal.Dispatch(currentStepData);
                    break;
                case "ViewOutfit":
                    tutorialStepViewOutfitSignal.Dispatch(currentStepData);
                    break;
                case "RotateAvatar":
                    tutorialStepRotateAvatarSignal.Dispatch(currentStepData);
                    break;
                case "BuyOutfit":
                    tutorialStepBuyOutfitSignal.Dispatch(currentStepData);
                    break;
                case "OpenCloset":
                    tutorialStepOpenClosetSignal.Dispatch(currentStepData);
                    break;
                case "SelectOutfit":
                    tutorialStepSelectOutfitSignal.Dispatch(currentStepData);
                    break;
                case "CloseCloset":
                    tutorialStepCloseClosetSignal.Dispatch(currentStepData);
                    break;
                case "ChooseUserName":
                    tutorialStepChooseUserNameSignal.Dispatch(currentStepData);
                    break;
                case "PlayerNameConversation":
                    tutorialStepPlayerNameConversationSignal.Dispatch(currentStepData);
                    break;
                case "StartJob":
                    tutorialStepStartJobSignal.Dispatch(currentStepData);
                    break;
                case "Delay":
                    tutorialStepDelaySignal.Dispatch(currentStepData);
                    break;
                case "ScrollToStart":
                    tutorialStepScrollToStartSignal.Dispatch(currentStepData);
                    break;
                case "Selfie":
                    tutorialStepSelfieSignal.Dispatch(currentStepData);
                    break;
                case "ReloadScene":
                    tutorialStepReloadSceneSignal.Dispatch(currentStepData);
                    break;
                case "MapScroll":
                    tutorialStepMapScrollSignal.Dispatch(currentStepData);
                    break;
                case "MapHighlightBuilding":
                    tutorialStepMapHighlightBuildingSignal.Dispatch(currentStepData);
                    break;
                case "SkillConversation":
                    tutorialStepStartConversationSignal.Dispatch(currentStepData);
                    break;
                case "SkillButton":
                    tutorialStepSkillButtonSignal.Dispatch(currentStepData);
                    break;
                case "Generic":
                    tutorialStepSignal.Dispatch(currentStepData);
                    break;

                /* PARTY TUT */
                case "CreatePartyTapPartyBtn":
                    tutorialStepCreatePartyBtnTapSignal.Dispatch(currentStepData);
                    break;
                case "CreatePartyTapStepBtn":
                    tutorialStepPartyStepBtnTapSignal.Dispatch(currentStepData);
                    break;
                case "ConnectToFacebook":
                    tutorialStepConnectToFacebookSignal.Dispatch(currentStepData);
                    break;
                case "CreatePartyInviteFriends":
                    tutorialStepPartyInviteFriendsSignal.Dispatch(currentStepData);
                    break;
                case "CreatePartyStartParty":
                    tutorialStepPartyStartPartyBtnSignal.Dispatch(currentStepData);
                    break;
                case "PartyOutfit":
                    tutorialStepPartyOutfitSignal.Dispatch(currentStepData);
                    break;
                case "CreatePartyCollectMissionReward":
                    tutorialStepPartyCollectRewardSignal.Dispatch(currentStepData);
                    break;
                case "DailyBonusHudBox":
                    tutorialShowDailyGiftInHudSignal.Dispatch(currentStepData);
                    break;
                case "DailyBonusPanelHands":
                    tutorialShowDailyGiftPanelHandsSignal.Dispatch(currentStepData);
                    break;
                case "GoVisit":
                    tutorialGoVisitSignal.Dispatch(currentStepData);
                    break;
                case "VisitSelfie":
                    tutorialVisitSelfieSignal.Dispatch(currentStepData);
                    break;
                   
            }
        }
        
        /// <summary>
        /// Scene-init handlers finish here, and the step that was queued in
        /// ActivateTutorialOnFirstSceneLoad is then activated.
        /// </summary>
        public void TutorialStepInitSceneEnded()
        {
            ActivateTutorialStep();
        }

        /// <summary>
        /// Returns -1 when no tutorial counts as active in the current scene. Otherwise it returns
        /// the config's count for the stored step.
        /// </summary>
        public int CountCompletedSteps()
        {
            if (!IsTutorialActiveInCurrentScene)
                return -1;
            else
                return tutorialStepConfigModel.CountCompletedSteps(_data.activeTutorial, _data.tutorialStep);
        }

        public string GetScene()
        {
            // Falls back to Home when the config returns no step for the stored tutorial and
            // index.
            TutorialStepConfigData t = tutorialStepConfigModel.GetTutorialCurrentStep(_data.activeTutorial, _data.tutorialStep);
            return t != null ? t.scene : "Home";
        }

        /// <summary>
        /// An end report whose step number differs from the stored step is logged and dropped. For
        /// example, if step 4 reports twice, the first report advances to 5 and the second fails 4
        /// != 5.
        /// </summary>
        public void TutorialStepEnded(int stepNumber, float delay)
        {
            if (stepNumber != _data.tutorialStep)
            {
                Logger.LogWarning(_loggerModule, "Got TutorialStepEndedSignal step=" + stepNumber + " (expecting " + _data.tutorialStep + "). Call ignored");
                return;
            }
            // The old scene is captured before currentStepData is replaced, so the scene change
            // check below can compare old and new.
            string oldScene = currentStepData != null ? currentStepData.scene : string.Empty;

            // Progress is reported for the step that just finished, before the tutorial advances.
            int stepsCompleted = tutorialStepConfigModel.CountCompletedSteps(_data.activeTutorial, _data.tutorialStep);
            tutorialProgressSignal.Dispatch(new TutorialProgressData(_data.activeTutorial, stepsCompleted, _currentTutorialSteps));

            currentStepData = tutorialStepConfigModel.GetTutorialNextStep(_data.activeTutorial, _data.tutorialStep);

            // No next step means the tutorial is complete. HandleTutorialEnd then clears the
            // active id, and currentStepData stays null.
            if (currentStepData == null)
            {
                HandleTutorialEnd();
                return;
            }

            _data.tutorialStep = currentStepData.index;
            _data.scene = currentStepData.scene;

            Save();

            // In FTUE the next step is always activated after the delay, even in a new scene. In
            // other tutorials a scene change clears the flag instead, and the step waits until
            // CheckTutorialOnSceneChange sees its scene start. For example, Home followed by Map
            // waits for Map.
            bool changeScene = (_data.activeTutorial != "FTUE") && (currentStepData.scene != oldScene); //Don't switch scene automatically on FTUE only
            if (!changeScene) 
                LeanTween.delayedCall(delay, ActivateTutorialStep);
            else
                _playerInSceneOfActiveTutorialStep = false;
        }

        /// <summary>
        /// Records the tutorial as finished and resets the step to 1 and the scene to empty. It
        /// saves before dispatching tutorialFinishedSignal with the finished id. The id is appended
        /// even if it is already in the finished list.
        /// </summary>
        private void HandleTutorialEnd()
        {
            // The id is copied first, because the active id is cleared below and is still needed
            // for the listener choice and the dispatch.
            string finishedTutorial = _data.activeTutorial;
            _data.finishedTutorials.Add(_data.activeTutorial);

            _data.activeTutorial = string.Empty;

            _data.tutorialStep = 1;
            _data.scene = string.Empty;
            
            _data.accumulatedStepReward = new RewardConfigData();

            // FTUE keeps its scene listener. With the active id empty,
            // IsTutorialActiveInCurrentScene returns false before it reads currentStepData, so the
            // listener does nothing until a new tutorial starts.
            if (finishedTutorial != "FTUE")
                sceneStartedSignal.RemoveListener(CheckTutorialOnSceneChange);

            _playerInSceneOfActiveTutorialStep = false;
            Save();

            tutorialFinishedSignal.Dispatch(finishedTutorial);
        }

        /// <summary>
        /// Only acts in FTUE on a RotateAvatar or BuyOutfit step. It rewinds to the step of type
        /// ViewOutfit, saves, and activates that step again. Every other case is ignored.
        /// currentStepData must be non-null.
        /// </summary>
        public void TutorialStepBack()
        {
            if (currentStepData.tutorialId == "FTUE")
            {
                if (currentStepData.type == "RotateAvatar" || currentStepData.type == "BuyOutfit")
                {
                    currentStepData = tutorialStepConfigModel.GetTutorialStepByType(_data.activeTutorial, "ViewOutfit");
                    _data.tutorialStep = currentStepData.index;
                    Save();
                    ActivateTutorialStep();
                }
            }
        }
        #endregion

        #region helpers
		// returns true if there is a tut currently active (tut in progress)
		public bool IsTutorialActiveInCurrentScene
		{
			get
			{
				// FTUE, ChooseName and DailyGift count as active whatever the scene. Other
				// tutorials count only when the step's scene equals the current scene.
				if (_data.activeTutorial == "FTUE" ||
				    _data.activeTutorial == "ChooseName" ||
				    _data.activeTutorial == "DailyGift") 
                {
					return true;
				}
					
				return (!string.IsNullOrEmpty (_data.activeTutorial) && currentStepData.scene == sceneManager.CurrentScene);
			}
		}

        public bool IsTutorialTypeActiveInCurrentScene(string tutorialType)
        {
            // True only when the given id is the active tutorial and the scene rule above also
            // holds.
            return _data.activeTutorial == tutorialType &&
                IsTutorialActiveInCurrentScene;

        }

		// return true if any tutorial is currently active (may be not in the right scene)
		public bool IsAnyTutorialActive {
			get {
				return (!string.IsNullOrEmpty (_data.activeTutorial));
			}
		}

		public bool IsFirstTutorialActive
		{
			get
			{
				return _data.activeTutorial == "FTUE";
			}
		}

		// return true if the tutorial of id is currently active (may be not in the right scene)
		public bool IsTutorialInProgress(string tutorialId) {
			return _data.activeTutorial == tutorialId;
		}

        public bool IsPartyTutorialActive
        {
            get
            {
                return _data.activeTutorial == "CreateParty";
            }
        }

        /// <summary>
        /// Becomes true on the first activation of a CreateParty step, not when StartTutorial is
        /// called.
        /// </summary>
        public bool HasPartyTutorialStarted
        {
            get
            {
                return _data.startedTutorials.Contains("CreateParty");
            }
        }

        public bool HasPartyTutorialFinished
        {
            get
            {
                // Set by HandleTutorialEnd or DebugEndTutorial once CreateParty completes or is
                // ended.
                return _data.finishedTutorials.Contains("CreateParty");
            }
        }

        //add reward if the given conv&rewardid matches with the current step info
        public void AddToAccumulatedReward(string convId, string rewardId)
        {
            // The check compares against string.Empty, so an active id of null passes it. Rewards
            // are kept only while a step config is loaded.
            if (_data.activeTutorial == string.Empty || currentStepData == null) return;
            // Only plain Conversation steps whose target equals convId qualify. ExpandConversation
            // and the other conversation types do not.
            if (currentStepData.type != "Conversation" || currentStepData.target != convId) return;
            RewardConfigData reward = rewardConfigModel.GetConfig(rewardId, false);
            if (reward == null) return;

            foreach (var newItem in reward.rewardItems)
            {
                // Items are matched on type alone. An existing Cash 50 plus a new Cash 30 gives
                // Cash 80, while a type not yet present is appended.
                RewardItemData item = _data.accumulatedStepReward.rewardItems.FirstOrDefault(i => i.type == newItem.type);
                if (item == null)
                {
                    _data.accumulatedStepReward.rewardItems.Add(newItem);
                }
                else
                {
                    item.value += newItem.value;
                }
            }

            // Saving here lets ValidateCurrentTutorial find the accumulated reward and roll it
            // back after a restart during the step.
            Save();
        }

        #endregion helpers

        #region Debug
        /// <summary>
        /// Restarts FTUE at step 1, clears both lists and saves. Activation is left to
        /// ActivateTutorialOnFirstSceneLoad, which fires on the next non-loading scene, rather than
        /// to CheckTutorialOnSceneChange.
        /// </summary>
        public void DebugResetTutorials()
        {
            Debug.Log("Reseting tutorial");
            _data.activeTutorial = "FTUE";
            _data.tutorialStep = 1;
            // The scene is read from the config's step 1 before the lists are cleared and the data
            // is saved.
            _data.scene = tutorialStepConfigModel.GetTutorialCurrentStep(_data.activeTutorial, 1).scene;
            _data.finishedTutorials.Clear();
            _data.startedTutorials.Clear();

            Save();

            currentStepData = tutorialStepConfigModel.GetTutorialCurrentStep(_data.activeTutorial, _data.tutorialStep);
            _currentTutorialSteps = tutorialStepConfigModel.CountSteps(_data.activeTutorial);
            sceneStartedSignal.AddListener(ActivateTutorialOnFirstSceneLoad);         
        }

        /// <summary>
        /// Marks the active tutorial as finished, much like HandleTutorialEnd. The stored scene
        /// becomes FTUE step 1's scene. It does not remove the scene listener or dispatch
        /// tutorialFinishedSignal, and an empty active id makes it return at once.
        /// </summary>
        public void DebugEndTutorial()
        {
            if (string.IsNullOrEmpty(_data.activeTutorial))
            {
                return;
            }

            var finishedTutorial = _data.activeTutorial;
            _data.finishedTutorials.Add(_data.activeTutorial);

            _data.activeTutorial = string.Empty;

            _data.scene = tutorialStepConfigModel.GetTutorialCurrentStep("FTUE", 1).scene;
            _data.tutorialStep = 1;
            
            _data.accumulatedStepReward = new RewardConfigData();
            
            Save();

            _playerInSceneOfActiveTutorialStep = false;

            if (finishedTutorial == "FTUE")
            {
              
            }
            else
            {
                if (_playerInSceneOfActiveTutorialStep)
                {
                    _playerInSceneOfActiveTutorialStep = false;
                    deactivateTutorialstepSignal.Dispatch();
                }
            }
        }
        #endregion debug

        /// <summary>
        /// Scene names matched against the step's scene in ActivateTutorialOnFirstSceneLoad. Gym
        /// has no case there, so a Gym step is activated directly.
        /// </summary>
        private struct TutorialSceneNames
        {
            public const string PhotoStudio = "PhotoStudio";
            public const string Home = "Home";
            public const string Map = "Map";
            public const string Mall = "Mall";
            public const string StreetFashion = "StreetFashion";
            public const string BeautySalon = "BeautySalon";
            public const string Caffe = "Caffe";
            public const string Gym = "Gym";
        }
    }
}
