/*
 * Drives one work scene's job as a stage machine, walking jobStateModel.currentJob through
 * FirstChat, an optional contract, StyleMeter, StyleMeterDone, Working and the final chat. Init
 * and SwitchStateByJobStage pick the entry point from the saved stage, so a scene reopened mid-job
 * resumes where it left off. Conversation steps chain by subscribing a handler to the conversation
 * controller's complete event; each handler unsubscribes itself on its first call. Signals and
 * scene events (modal closed, ad status, video complete, extend response, progress bar and timer
 * events) move the job forward. The _isTimeout and _hasRewardedAdAvailable flags decide what a
 * rewarded-video result means and whether an ad offer is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;
using TabTale.Monetization;
using UnityEngine;
using UnityEngine.UI;
using TabTale.SceneManager;

namespace TabTale.CityGirl
{
    public class WorkControllerView : GameView
    {
        [Inject] public ObjectPool objectPool { get; set; }

        [Inject] public ConversationConfigModel conversationConfigModel { get; set; }

        [Inject] public LevelConfigModel levelConfigModel { get; set; }

        [Inject] public JobStateModel jobStateModel { get; set; }

        [Inject] public TutorialStateModel tutorialStateModel { get; set; }

        [Inject] public ISceneManager sceneManager { get; set; }

        [Inject] public IModalityManager modalityManager { get; set; }

        [Inject] public NpcConfigModel npcConfigModel { get; set; }

        [Inject] public SceneConfigModel sceneConfigModel { get; set; }

        [Inject] public MissionStateModel missionStateModel { get; set; }

        [Inject] public ServerTimeService serverTimeService { get; set; }

        [Inject] public TextConfigModel textConfigModel { get; set; }

        [Inject] public ModalClosedSignal modalClosedSignal { get; set; }

        [Inject] public GivePickupRewardsSignal givePickupRewardsSignal { get; set; }

        [Inject] public RvImpressionSignal deltaDNARvImpressionSignal { get; set; }

        [Inject] public RewardedAdStatusSignal rewardedAdStatusSignal { get; set; }

        [Inject] public QueryRewardedAdSignal queryRewardedAdSignal { get; set; }

        [Inject] public OpenRewardedAdOfferPanelSignal openRewardedAdOfferPanelSignal { get; set; }

        [Inject] public OpenJobStartBonusRewardedAdPanelSignal openJobStartBonusRewardedAdPanelSignal { get; set; }

        [Inject] public StartTutorialByTriggerSignal startTutorialByTriggerSignal { get; set; }

        [Inject] public VideoAdCompleteSignal videoAdCompleteSignal { get; set; }

        [Inject] public PopPickupRewardsSignal popPickupRewardsSignal { get; set; }

        [Inject] public OpenJobContractSignal openJobContractSignal { get; set; }

        [Inject] public JobContractClosedSignal jobContractClosedSignal { get; set; }

        [Inject] public RateUsSatisfactionPointSignal rateUsSignal { get; set; }

        [Inject] public ExtendJobRequestSignal extendJobRequestSignal { get; set; }

        [Inject] public ExtendJobResponseSignal extendJobResponseSignal { get; set; }

        [Inject] public FinishedJobPanelClosedSignal finishedJobModalClosedSignal { get; set; }

        [Inject] public InnerPopUpHideHudElementsSignal innerPopUpHideHudElementsSignal { get; set; }

        public Text actionNameOnProgressBar;
        /// <summary>
        /// Modal and pool key for the job-finished panel; DoFinishJob uses the same key to check
        /// whether the panel is already open.
        /// </summary>
        public string jobFinishedPanelPath = "Work/JobFinishedPanel";

        public GameObject pickUpPrefab;
        public RewardPickupsView rewardPickupsView;
        public JobCountDownView countDownView;
        private ConversationController _conversationController;
        private WorkSceneView _workSceneView;
        /// <summary>
        /// Set by HandleTimerComplete. OnVideoAdComplete reads it to tell an extend-time video from
        /// a start-job bonus video.
        /// </summary>
        private bool _isTimeout;
        /// <summary>
        /// Mirrors the latest rewarded-ad status; only LocationStatus.Loaded makes it true.
        /// </summary>
        private bool _hasRewardedAdAvailable;


        /// <summary>
        /// Both scene objects are looked up before base.Awake, because AddListeners and every stage
        /// handler dereference them.
        /// </summary>
        protected override void Awake()
        {
            _workSceneView = FindObjectOfType<WorkSceneView>();
            _conversationController = FindObjectOfType<ConversationController>();

            base.Awake();
        }

        /// <summary>
        /// Pre-allocates one job-finished panel so DoFinishJob can show it without a fresh
        /// instantiate.
        /// </summary>
        protected override void OnRegister()
        {
            base.OnRegister();
            objectPool.AddToPool(jobFinishedPanelPath, 1);
        }

        /// <summary>
        /// Cancelling the tweens tied to this gameObject stops pending delayedCall callbacks (style
        /// meter, offer dialogs, rewards) from firing after teardown.
        /// </summary>
        protected override void OnUnRegister()
        {
            LeanTween.cancel(gameObject);
            objectPool.RemoveFromPool(jobFinishedPanelPath);
            objectPool.RemoveFromPool(pickUpPrefab);
            base.OnUnRegister();
        }


        /// <summary>
        /// Asking for rewarded-ad status lets OnRewardedAdStatusUpdate set _hasRewardedAdAvailable,
        /// which later gates both video offers.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            queryRewardedAdSignal.Dispatch();

            Init();
        }

        /// <summary>
        /// Seats the NPCs of the job's start conversation, so stages entered without the first chat
        /// (resume, style meter) still show the job's cast. If the config is missing, it logs and
        /// leaves the NPCs unchanged.
        /// </summary>
        public void SetDefualtJobNpcs()
        {
            ConversationConfigData defConverstaionData = conversationConfigModel.GetConfig(jobStateModel.currentJob.GetConfig().startConversationId, true);
            if (defConverstaionData == null)
            {
                Logger.LogError("WorkControllerView", "SetDefualtJobNpc job [" + jobStateModel.currentJob.id + "] cannot find startConversationId [" + jobStateModel.currentJob.GetConfig().startConversationId + "] in GLD");
                return;
            }

            _conversationController.SetNPCs(defConverstaionData.GetOrderedNpcIds());
        }

        /// <summary>
        /// Chooses the entry path. A scene with zero jobs plays the default NPC's no-job
        /// conversation. A current job that is missing or belongs to another building is replaced
        /// through EnterJobForScene. If that load fails, nothing more happens. Otherwise the saved
        /// stage decides what runs.
        /// </summary>
        private void Init()
        {
            if (jobStateModel.CountJobsForScene(sceneManager.CurrentScene) == 0)
            {
                OnNoJobAvailable();
                return;
            }

            if (jobStateModel.currentJob == null ||
                jobStateModel.currentJob.GetConfig().buildingId != sceneManager.CurrentScene)
            {
                bool jobDataLoaded = jobStateModel.EnterJobForScene(sceneManager.CurrentScene);

                if (jobDataLoaded == false)
                {
                    return;
                }
            }

            SwitchStateByJobStage();
        }

        /// <summary>
        /// Each subscription here has a matching removal in RemoveListeners. The
        /// conversation-complete handlers are not added here; the stage methods attach them on
        /// demand.
        /// </summary>
        protected override void AddListeners()
        {
            base.AddListeners();

            _workSceneView.SubscribeToButtonEvents(OnActionFill, OnActionComplete);

            finishedJobModalClosedSignal.AddListener(OnJobFinishedModalClosed);

            jobContractClosedSignal.AddListener(OnContractClosed);

            extendJobResponseSignal.AddListener(OnExtendJobResponse);

            popPickupRewardsSignal.AddListener(OnPopPickupRewards);

            modalClosedSignal.AddListener(OnModalClosed);

            rewardedAdStatusSignal.AddListener(OnRewardedAdStatusUpdate);

            videoAdCompleteSignal.AddListener(OnVideoAdComplete);

            _workSceneView.progressBar.OnCollectCompleteEvent += OnPickUpCollectComplete;

            _workSceneView.progressBar.OnValueUpdateCompleteEvent += HandleOnValueUpdateCompleteEvent;

            countDownView.OnTimerEndEvent += OnTimerEnd;
        }

        protected override void RemoveListeners()
        {
            _workSceneView.UnsubscribeFromButtonEvents(OnActionFill, OnActionComplete);

            finishedJobModalClosedSignal.RemoveListener(OnJobFinishedModalClosed);
            jobContractClosedSignal.RemoveListener(OnContractClosed);
            extendJobResponseSignal.RemoveListener(OnExtendJobResponse);

            popPickupRewardsSignal.RemoveListener(OnPopPickupRewards);

            modalClosedSignal.RemoveListener(OnModalClosed);

            rewardedAdStatusSignal.RemoveListener(OnRewardedAdStatusUpdate);

            videoAdCompleteSignal.RemoveListener(OnVideoAdComplete);

            _workSceneView.progressBar.OnCollectCompleteEvent -= OnPickUpCollectComplete;

            countDownView.OnTimerEndEvent -= OnTimerEnd;

            // These conversation handlers may still be attached if the scene unloads
            // mid-conversation, so they are detached here as well.
            _conversationController.OnConversationCompleteEvent -= OnFirstConversationComplete;
            _conversationController.OnConversationCompleteEvent -= OnStyleMeterConversationComplete;
            _conversationController.OnConversationCompleteEvent -= OnTimeExtendConversationComplete;

            _workSceneView.progressBar.OnValueUpdateCompleteEvent -= HandleOnValueUpdateCompleteEvent;

            base.RemoveListeners();
        }

        /// <summary>
        /// Maps the persisted stage string to its step. Done and FinalChat both replay the end
        /// conversation. StyleMeterDone and Working seat the job's NPCs first, since the first
        /// chat, which would normally do that, is skipped. A stage not listed here does nothing.
        /// </summary>
        public void SwitchStateByJobStage()
        {
            switch (jobStateModel.currentJob.stage)
            {
                case "FirstChat":
                    StartFirstChat(tutorialStateModel.IsTutorialActiveInCurrentScene);
                    break;
                case "StyleMeter":
                    StartStyleMeter();
                    break;
                case "StyleMeterDone":
                    SetDefualtJobNpcs();
                    StartJobOrShowVideo();
                    break;
                case "Working":
                    SetDefualtJobNpcs();
                    DoWorkingStage();
                    break;
                case "Done":
                case "FinalChat":
                    StartFinalChat(GetFinalChat());
                    break;
            }
        }

        /// <summary>
        /// Plays the scene's no-job conversation when one is configured; an empty id leaves the
        /// scene idle.
        /// </summary>
        private void OnNoJobAvailable()
        {
            string conversationId = GetNoJobConversationId();

            if(conversationId.IsNullOrEmpty())
            {
                return;
            }

            ConversationConfigData noJobConversation = conversationConfigModel.GetConfig(conversationId);
            _conversationController.SetNPCs(noJobConversation);
            _conversationController.DoConversation(noJobConversation);
            _conversationController.MoveCamaraToConversation(true);
        }

        /// <summary>
        /// Follows scene config to defaultNpc, then to that NPC's config and its
        /// noJobConversationId. A missing link at any step yields string.Empty, which
        /// OnNoJobAvailable treats as "nothing to play".
        /// </summary>
        public string GetNoJobConversationId()
        {
            SceneConfigData sceneData = sceneConfigModel.GetConfig(sceneManager.CurrentScene);

            if(sceneData == null)
            {
                return string.Empty;
            }

            if(sceneData.defaultNpc.IsNullOrEmpty())
            {
                return string.Empty;
            }

            NpcConfigData npcData = npcConfigModel.GetConfig(sceneData.defaultNpc);

            if (npcData == null)
            {
                return string.Empty;
            }

            return npcData.noJobConversationId;
        }

        /// <summary>
        /// The expend flag is passed straight to DoConversation; SwitchStateByJobStage supplies the
        /// tutorial-active state for it. The progress bar label is cleared because no job action is
        /// running yet.
        /// </summary>
        private void StartFirstChat(bool expend = false)
        {
            _workSceneView.PrepareWorkScene();

            actionNameOnProgressBar.text = string.Empty;

            ConversationConfigData conversationData = conversationConfigModel.GetConfig(jobStateModel.currentJob.GetConfig().startConversationId, true);
            if (conversationData == null)
            {
                Logger.LogError("WorkControllerView", "StartFirstChat job [" + jobStateModel.currentJob.id + "] cannot find startConversationId [" + jobStateModel.currentJob.GetConfig().startConversationId + "] in GLD");
                return;
            }

            // Subscribed before DoConversation starts, so completion can't be missed. The handler
            // removes itself, so repeated calls don't stack up.
            _conversationController.OnConversationCompleteEvent += OnFirstConversationComplete;

            _conversationController.SetNPCs(conversationData.GetOrderedNpcIds());

            _conversationController.DoConversation(conversationData, expend);
        }

        /// <summary>
        /// After a 0.5 s pause, jobs that need a contract open the contract modal; OnContractClosed
        /// then continues to the style meter. Other jobs go straight to the style meter.
        /// </summary>
        private void OnFirstConversationComplete(string answerId)
        {
            _conversationController.OnConversationCompleteEvent -= OnFirstConversationComplete;

            LeanTween.delayedCall(gameObject, 0.5f, () =>
                                     {
                                         if (jobStateModel.currentJob.IsContractNeeded())
                                         {
                                             OpenContractModal();
                                         }
                                         else
                                         {
                                             StartStyleMeter();
                                         }
                                     });
        }

        /// <summary>
        /// Besides the contract modal, fires the JobContractView tutorial trigger keyed by the job
        /// id.
        /// </summary>
        private void OpenContractModal()
        {
            openJobContractSignal.Dispatch(jobStateModel.currentJob);
            startTutorialByTriggerSignal.Dispatch(new TutorialTriggerData("JobContractView", jobStateModel.currentJob.id));
        }

        /// <summary>
        /// Contract closed: after a one-second delay, the flow rejoins the no-contract path at
        /// StartStyleMeter.
        /// </summary>
        private void OnContractClosed()
        {
            LeanTween.delayedCall(gameObject, 1f, StartStyleMeter);
        }

        /// <summary>
        /// During a tutorial, the random PRshot conversation is skipped and the meter opens at
        /// once.
        /// </summary>
        private void StartStyleMeter()
        {
            if (tutorialStateModel.IsTutorialActiveInCurrentScene)
            {
                ShowStyleMeter();
            }
            else
            {
                ShowStyleMeterConversation();
            }
        }

        private void ShowStyleMeterConversation()
        {
            // Picks a random conversation whose config id starts with "PRshot". If none exist, the
            // flow stops here and the style meter never opens.
            ConversationConfigData conversationConfigData = conversationConfigModel.GetRandomConfigByPrefix("PRshot");

            if (conversationConfigData == null)
            {
                Logger.LogError("WorkControllerView", "ShowStyleMeterConversation missing PRshot configs");
                return;
            }

            _conversationController.OnConversationCompleteEvent += OnStyleMeterConversationComplete;

            SetDefualtJobNpcs();

            _conversationController.DoConversation(conversationConfigData, true);
        }

        private void OnStyleMeterConversationComplete(string obj)
        {
            _conversationController.OnConversationCompleteEvent -= OnStyleMeterConversationComplete;
            ShowStyleMeter();
        }

        /// <summary>
        /// The progress bar is shown before the style meter opens, so it is already on screen
        /// behind the meter panel.
        /// </summary>
        private void ShowStyleMeter()
        {
            ShowProgressBar();
            jobStateModel.ShowStyleMeter();
        }

        /// <summary>
        /// Only the style meter panel's id is handled; closing any other modal is ignored here.
        /// </summary>
        private void OnModalClosed(string id)
        {
            switch (id)
            {
                case "StyleMeter/StyleMeterPanel":
                    OnStyleMeterClosed();
                    break;
            }
        }

        /// <summary>
        /// Persisting StyleMeterDone before continuing means a scene reopened at this point resumes
        /// in that case of SwitchStateByJobStage instead of replaying the meter.
        /// </summary>
        private void OnStyleMeterClosed()
        {
            jobStateModel.SetStage("StyleMeterDone");
            StartJobOrShowVideo();
        }

        /// <summary>
        /// With a rewarded ad loaded and no tutorial, HUD elements are hidden for one second, then
        /// restored, then the start-bonus offer opens. The job itself starts later in
        /// OnVideoAdComplete, where the _isTimeout flag is false. Otherwise the job starts at once.
        /// </summary>
        private void StartJobOrShowVideo()
        {
            if (CanShowRewardedVideo())
            {
                ShowProgressBar();

                innerPopUpHideHudElementsSignal.Dispatch(true, string.Empty);

                LeanTween.delayedCall(gameObject, 1, () =>
                {
                    innerPopUpHideHudElementsSignal.Dispatch(false, string.Empty);
                    OpenJobBonusOfferDialog();
                });
            }
            else
            {
                StartJob();
            }
        }

        /// <summary>
        /// StartJob records the start in the model before the JobStart tutorial trigger and the
        /// working stage run.
        /// </summary>
        private void StartJob()
        {
            jobStateModel.StartJob();
            startTutorialByTriggerSignal.Dispatch(new TutorialTriggerData("JobStart", jobStateModel.currentJob.id));

            DoWorkingStage();
        }

        /// <summary>
        /// Also the re-entry point after a time extension. ShowProgressBar runs first because
        /// SetProgressBarData hides the countdown, which is then re-enabled when the job has a
        /// timeout. A timer that already ran out is handled at once, and the action buttons stay
        /// closed. The final progress check covers a resumed job whose bar is already full.
        /// </summary>
        private void DoWorkingStage()
        {
            _workSceneView.FocusCameraOnPlayer();
            ShowProgressBar();
            if (jobStateModel.HasTimeout())
            {
                countDownView.gameObject.SetActive(true);
                if (jobStateModel.IsTimerComplete())
                {
                    HandleTimerComplete();
                    return;
                }
                countDownView.StartTimer(jobStateModel.currentJob.timeout);
            }
            else
            {
                countDownView.gameObject.SetActive(false);
            }

            _workSceneView.SetNpcWorking();

            jobStateModel.currentJob.currentActions.Where(item => item.isActive).ToList().ForEach(item =>
            {
                OpenAction(item);
            });

            if (jobStateModel.DidCompleteProgressForJob())
            {
                DoFinishJob();
            }
        }

        /// <summary>
        /// Does nothing while the bar is open, so its data is set only when it is first shown.
        /// </summary>
        private void ShowProgressBar()
        {
            if (_workSceneView.progressBar.IsOpen)
            {
                return;
            }

            SetProgressBarData();
            _workSceneView.ShowProgressBar();
        }

        private void SetProgressBarData()
        {
            // Bar settings come from the level the job started at, not the player's current level,
            // so levelling up mid-job leaves the bar unchanged.
            LevelConfigData levelData = levelConfigModel.GetLevelConfig(jobStateModel.currentJob.startedAtLevel);

            actionNameOnProgressBar.text = jobStateModel.currentJob.GetConfig().name;
            countDownView.gameObject.SetActive(false);

            _workSceneView.SetProgressBarData(jobStateModel.currentJob.progress, levelData.jobProgressBar);
        }

        /// <summary>
        /// Only JobPoints rewards fly to the progress bar; rewards of other types in the same
        /// pickup are ignored here.
        /// </summary>
        private void OnPopPickupRewards(PickupRewardData pickupData)
        {
            foreach (RewardItemData rewardData in pickupData.rewards)
            {
                if (rewardData.type == "JobPoints")
                {
                    PopPickUp(pickupData.origin, rewardData);
                }
            }
        }

        /// <summary>
        /// Wraps an action's click count as a JobPoints reward. For example, an action needing 5
        /// clicks pops a pickup worth 5 points.
        /// </summary>
        private void PopPickUp(Vector3 origin, int value)
        {
            RewardItemData rewardData = new RewardItemData();
            rewardData.value = value;
            rewardData.type = "JobPoints";

            PopPickUp(origin, rewardData);
        }

        /// <summary>
        /// A pendingId other than -1 marks a reward the progress bar is holding. It is collected
        /// here and reset to -1, so the same item can't be collected twice.
        /// </summary>
        private void PopPickUp(Vector3 origin, RewardItemData rewardData)
        {
            GameObject pickUpObject = objectPool.Allocate(pickUpPrefab);

            if (rewardData.pendingId != -1)
            {
                _workSceneView.progressBar.collectPendingRewardSignal.Dispatch(rewardData.pendingId);
                rewardData.pendingId = -1;
            }

            rewardPickupsView.PlaceRewardInPickupsPanel(pickUpObject, origin);
            // The target is the progress bar icon's world position converted into the pickup
            // parent's local space, with z zeroed so the flight stays in the panel's plane.
            Vector3 target = pickUpObject.transform.parent.InverseTransformPoint(_workSceneView.progressBar.icon.transform.position);
            target.z = 0;

            RewardItemView pickUpView = pickUpObject.GetComponent<RewardItemView>();
            pickUpView.Init(target, rewardData);

            pickUpView.DoCollectAnim();
            // The progress bar takes the pickup after its collect animation starts; its
            // value-update-complete event later drives HandleOnValueUpdateCompleteEvent.
            _workSceneView.progressBar.AddReward(pickUpView);
        }

        private void OpenAction(ActionButtonStateData dataItem)
        {
            _workSceneView.OpenActionButtonView(dataItem.id, dataItem.GetClicks(), dataItem.GetText(), "JobActionButtonClickReward", "JobActionButtonFinishReward", dataItem.progress);
        }

        /// <summary>
        /// The model applies the click. Then the button stays visible only while an active action
        /// with the same id still exists.
        /// </summary>
        private void OnActionFill(ActionButtonView action)
        {
            jobStateModel.ClickAction(action.id, action);
            // A finished action rotated out of view closes; ShowActiveActionButtons opens the new one.
            action.gameObject.SetActive(jobStateModel.currentJob.currentActions.Any(item => item.id == action.id && item.isActive));
        }

        private void OnActionComplete(ActionButtonView action)
        {
            PopPickUp(action.transform.position, action.numOfClicksToFill);
        }

        private void OnPickUpCollectComplete(RewardItemView obj)
        {
        }

        /// <summary>
        /// Runs after each progress bar animation. A full bar ends the job; otherwise the currently
        /// active actions are reopened.
        /// </summary>
        private void HandleOnValueUpdateCompleteEvent()
        {
            if(jobStateModel.DidCompleteProgressForJob())
            {
                DoFinishJob();
                return;
            }

            ShowActiveActionButtons();
        }

        void ShowActiveActionButtons()
        {
            JobData jobData = jobStateModel.currentJob;

            foreach (ActionButtonStateData dataItem in jobData.currentActions.Where(item => item.isActive))
            {
                OpenAction(dataItem);
            }
        }


        private void OnTimerEnd()
        {
            HandleTimerComplete();
        }

        /// <summary>
        /// Decision table. If the job can't be extended, it fails, even at 3 stars. At 3 stars with
        /// extension possible, it finishes. Otherwise, with a rewarded ad available, the
        /// extend-time ad offer opens after one second. Without one, the diamond-priced extension
        /// conversation plays.
        /// </summary>
        private void HandleTimerComplete()
        {
            _isTimeout = true;
            if (jobStateModel.CanExtend() == false || jobStateModel.CurrentNumOfStars() == 3)
            {
                if (jobStateModel.CanExtend() == false)
                {
                    Debug.LogWarning("WorkController Can Not Extend job");
                }

                if (jobStateModel.CurrentNumOfStars() == 3)
                {
                    Debug.LogWarning("WorkController CurrentNumOfStars == 3");
                }

                if (jobStateModel.CanExtend() == false)
                {
                    DoFailJob();
                }
                else
                {
                    DoFinishJob();
                }
            }
            else if (CanShowRewardedVideo())
            {
                Debug.LogWarning("WorkController HandleTimerComplete CanShowRewardedVideo");
                LeanTween.delayedCall(gameObject, 1f, OpenExtendTimeAdOfferDialog);
            }
            else
            {
                Debug.LogWarning("WorkController HandleTimerComplete CanShowRewardedVideo false");
                DoExtendTimeConversation();
            }
        }

        /// <summary>
        /// False during a scene tutorial, even when an ad is loaded.
        /// </summary>
        private bool CanShowRewardedVideo()
        {
            return _hasRewardedAdAvailable && (tutorialStateModel.IsTutorialActiveInCurrentScene == false);
        }

        /// <summary>
        /// The conversation depends on the score: a failed-job conversation at zero stars, a
        /// partial-job one otherwise. Its last line's highest-index button is rewritten into the
        /// paid extension choice, and its "extend" result is what OnTimeExtendConversationComplete
        /// checks.
        /// </summary>
        private void DoExtendTimeConversation()
        {
            _workSceneView.HideActionButtons();
            _workSceneView.SetNpcIdle();
            NpcConfigData npcData = npcConfigModel.GetConfig(jobStateModel.currentJob.GetConfig().npcId);
            if (npcData == null)
            {
                Logger.LogError("WorkControllerView", "DoTimerCompleteDialog missing npc config " + jobStateModel.currentJob.GetConfig().npcId);
                return;
            }

            ConversationConfigData conversationData;

            if (jobStateModel.CurrentNumOfStars() == 0)
            {
                conversationData = conversationConfigModel.GetConfig(npcData.extendFailedJobConversationId);
            }
            else
            {
                conversationData = conversationConfigModel.GetConfig(npcData.extendPartialJobConversationId);
            }

            if (conversationData == null)
            {
                Logger.LogError("WorkControllerView", "DoTimerCompleteDialog missing conversation " + npcData.extendFailedJobConversationId);
                return;
            }

            ConversationButtonData buttonData = conversationData.lines.Last().buttons.OrderBy(btn => btn.index).Last();
            // The config's extention value goes through FormatExtendTime; for example, 90 becomes
            // "1 h 30 min".
            string extendText = FormatExtendTime(jobStateModel.currentJob.GetConfig().extention);
            buttonData.cost = new CostData("Diamonds", jobStateModel.currentJob.GetConfig().extentionPrice);
            buttonData.text = buttonData.text.Replace("{Extension}", extendText);
            buttonData.result = "extend";
            buttonData.type = "Result";

            _conversationController.OnConversationCompleteEvent += OnTimeExtendConversationComplete;
            _conversationController.SetNPCs(conversationData);
            _conversationController.DoConversation(conversationData);
        }

        /// <summary>
        /// Treats the input as minutes. Whole hours are shown only when at least one: 45 gives "45
        /// min", 90 gives TotalHours 1.5, so "1 h 30 min", and 120 gives "2 h 0 min".
        /// </summary>
        private string FormatExtendTime(int min)
        {
            string extendText = string.Empty;

            TimeSpan timespan = TimeSpan.FromMinutes(min);

            if ((int)timespan.TotalHours > 0)
            {
                extendText = ((int)timespan.TotalHours) + " h ";
            }

            extendText += timespan.Minutes + " min";

            return extendText;
        }

        /// <summary>
        /// Only the "extend" result asks for more time; any other answer finishes the job with its
        /// current progress.
        /// </summary>
        private void OnTimeExtendConversationComplete(string answer)
        {
            _conversationController.OnConversationCompleteEvent -= OnTimeExtendConversationComplete;

            if (answer == "extend")
            {
                SendExtendJobRequest(CameraUtils.GetScreenCenterInWorldPoint(Camera.main));
            }
            else
            {
                DoFinishJob();
            }
        }

        /// <summary>
        /// Zeroing the timer view first means the value set in OnExtendJobResponse animates up from
        /// 0. The request goes out 0.3 s later, after ShowProgressBar.
        /// </summary>
        private void SendExtendJobRequest(Vector3 pickUpRewardOrigin)
        {
            _workSceneView.progressBar.timerPropertyView.Value = 0;
            ShowProgressBar();
            LeanTween.delayedCall(0.3f, () =>
            {
                extendJobRequestSignal.Dispatch(jobStateModel.currentJob.id, pickUpRewardOrigin, _workSceneView.progressBar.timerPropertyView);
            });
        }

        /// <summary>
        /// The handler is attached before the value is set, so the end of the timer animation is
        /// caught. For example, a new timeout ten minutes ahead of server time sets the view to 600
        /// seconds.
        /// </summary>
        private void OnExtendJobResponse(JobData data)
        {
            _workSceneView.progressBar.timerPropertyView.OnValueUpdateCompleteEvent += HandleExtraTimeAnimationDone;

            missionStateModel.UpdateJobExtend(jobStateModel.currentJob.id);

            TimeSpan timeLeft = serverTimeService.TimeLeft(data.timeout);

            _workSceneView.progressBar.timerPropertyView.Value = (int)timeLeft.TotalSeconds;
        }

        /// <summary>
        /// One-shot: once the extra-time animation finishes, the working stage restarts with the
        /// new timeout.
        /// </summary>
        private void HandleExtraTimeAnimationDone()
        {
            _workSceneView.progressBar.timerPropertyView.OnValueUpdateCompleteEvent -= HandleExtraTimeAnimationDone;
            DoWorkingStage();
        }

        /// <summary>
        /// Clears the work UI like DoFinishJob, but skips the finished panel and the final chat and
        /// ends the job directly.
        /// </summary>
        private void DoFailJob()
        {
            _workSceneView.HideProgresBar();
            _workSceneView.HideActionButtons();
            _workSceneView.SetNpcIdle();
            countDownView.StopTimer();

            OnJobEnd();
        }

        private void DoFinishJob()
        {
            _workSceneView.HideProgresBar();
            _workSceneView.HideActionButtons();
            _workSceneView.SetNpcIdle();
            countDownView.StopTimer();

            // Several paths can reach this method (full bar, resumed job, timer outcomes); the
            // lookup keeps a second finished panel from being queued.
            if (modalityManager.GetById(jobFinishedPanelPath) == null)
            {
                modalityManager.Add(new AppModalHandle<JobData>(jobFinishedPanelPath, jobStateModel.currentJob));
            }
        }

        /// <summary>
        /// After the finished panel closes, the job's end conversation plays if it resolves;
        /// otherwise the job ends right away.
        /// </summary>
        private void OnJobFinishedModalClosed()
        {
            ConversationConfigData conversationData = GetFinalChat();

            if (conversationData != null)
            {
                jobStateModel.StartFinalChat();
                StartFinalChat(conversationData);
            }
            else
            {
                OnJobEnd();
            }
        }

        /// <summary>
        /// Only a job with at least one star sends the rate-us satisfaction point. The job id is
        /// read before EndJob, so the JobComplete trigger carries the id of the job just ended.
        /// </summary>
        private void OnJobEnd()
        {
            if (jobStateModel.CurrentNumOfStars() > 0)
            {
                rateUsSignal.Dispatch("Job complete", false);
            }

            string jobId = jobStateModel.currentJob.id;
            jobStateModel.EndJob();
            startTutorialByTriggerSignal.Dispatch(new TutorialTriggerData("JobComplete", jobId));
        }

        /// <summary>
        /// An empty endConversationId returns null without a lookup.
        /// </summary>
        private ConversationConfigData GetFinalChat()
        {
            string finalConversationId = jobStateModel.currentJob.GetConfig().endConversationId;

            if (finalConversationId.IsNullOrEmpty())
            {
                return null;
            }

            ConversationConfigData conversationData = conversationConfigModel.GetConfig(finalConversationId, false);

            return conversationData;
        }

        /// <summary>
        /// Seats the conversation's NPCs and plays it. OnFinalConversationComplete then ends the
        /// job. The return value is always true.
        /// </summary>
        private bool StartFinalChat(ConversationConfigData conversationData)
        {
            _conversationController.OnConversationCompleteEvent += OnFinalConversationComplete;
            _conversationController.SetNPCs(conversationData);
            _conversationController.DoConversation(conversationData, true);
            return true;
        }

        private void OnFinalConversationComplete(string result)
        {
            _conversationController.OnConversationCompleteEvent -= OnFinalConversationComplete;
            OnJobEnd();
        }

        /// <summary>
        /// Text comes from config keys, with the given fallbacks. The "jobExtendBonus" id is sent
        /// both in the offer and in the impression signal.
        /// </summary>
        private void OpenExtendTimeAdOfferDialog()
        {
            List<RewardItemData> rewards = jobStateModel.GetExtendedJobRewards();
            string title = textConfigModel.GetText("RewardedVideoExtraTimeOfferTitle", "Time's Up");
            string message = textConfigModel.GetText("RewardedVideoExtraTimeOfferMessage", "Get more time, watch a vid...");
            RewardedAdOfferData offerData = new RewardedAdOfferData(title, message, rewards, "jobExtendBonus");

            openRewardedAdOfferPanelSignal.Dispatch(offerData);
            deltaDNARvImpressionSignal.Dispatch("jobExtendBonus");
        }

        /// <summary>
        /// Same offer shape as the extend offer, using the "jobStartBonus" id and the job's name.
        /// The rewards offered here come from GetStartJobBonusReward, the same source
        /// GiveStartJobVideoAdReward pays out from.
        /// </summary>
        private void OpenJobBonusOfferDialog()
        {
            List<RewardItemData> rewards = jobStateModel.GetStartJobBonusReward();
            string title = textConfigModel.GetText("RewardedVideoStartJobOfferTitle", "Special Bonus!");
            string message = textConfigModel.GetText("RewardedVideoStartJobOfferMessage", "Do you want to reach a good score in this task?");
            RewardedAdOfferData offerData = new RewardedAdOfferData(title, message, rewards, "jobStartBonus", jobStateModel.currentJob.GetConfig().name);

            deltaDNARvImpressionSignal.Dispatch("jobStartBonus");
            openJobStartBonusRewardedAdPanelSignal.Dispatch(offerData);
        }

        private void OnRewardedAdStatusUpdate(LocationStatus adStatus)
        {
            if (adStatus == LocationStatus.Loaded)
            {
                _hasRewardedAdAvailable = true;
            }
            else
            {
                _hasRewardedAdAvailable = false;
            }
        }

        /// <summary>
        /// The progress bar is re-enabled first. After a timeout, a rewarded view extends the time
        /// and an unrewarded one falls back to the diamond conversation. Otherwise this was the
        /// start offer: the job starts either way, and only a rewarded view adds the bonus.
        /// </summary>
        private void OnVideoAdComplete(bool didReward)
        {
            DebugLoadingView.SetWarning("onVideoAdComplete, did Reward: " + didReward);
            _workSceneView.progressBar.gameObject.SetActive(true);

            if (_isTimeout)
            {
                if (didReward)
                {
                    SendExtendJobRequest(CameraUtils.GetScreenCenterInWorldPoint(Camera.main));
                }
                else
                {
                    DoExtendTimeConversation();
                }
            }
            else
            {
                StartJob();

                if (didReward)
                {
                    GiveStartJobVideoAdReward();
                }
            }
        }

        /// <summary>
        /// After 0.3 s, the start-bonus rewards fly from the screen centre to the progress bar
        /// through givePickupRewardsSignal.
        /// </summary>
        private void GiveStartJobVideoAdReward()
        {
            LeanTween.delayedCall(gameObject, 0.3f, () =>
            {
                PickupRewardData rewardData = new PickupRewardData(jobStateModel.GetStartJobBonusReward(), CameraUtils.GetScreenCenterInWorldPoint(Camera.main));
                rewardData.target = _workSceneView.progressBar;

                givePickupRewardsSignal.Dispatch(rewardData);
            });
        }
    }
}
