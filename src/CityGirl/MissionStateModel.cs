/*
 * Runs the mission lifecycle over the persisted MissionStateData. Queued ids become OnCall
 * missions, and the end of the start call makes them Active. Task steps then start one after
 * another, and game events mark tasks done until the mission reaches Success or Failed; EndMission
 * then queues or starts the follow-ups. SetMissionContent must run on each mission after load or
 * creation, attaching configs, building task instances and binding jobs and meetups. Template
 * missions are assembled at runtime into local configs that are registered with the config models
 * and kept in the state. Most changes end with Save and a HUD update signal.
 */
#define LOG_ERROR
#define LOG_WARNING

using System;
using TabTale;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.CityGirl
{
    /// <summary>
    /// Collaborators are filled through property injection. ValidateInit then reads parameters,
    /// repairs and rebuilds the loaded state, and subscribes to scene signals, so it must complete
    /// before missions are used.
    /// </summary>
    public class MissionStateModel : StateModel<MissionStateData>
    {
        [Inject]
        public MissionConfigModel missionConfigModel { get; set; }

        [Inject]
        public JobConfigModel jobConfigModel { get; set; }

        [Inject]
        public MeetupConfigModel meetupConfigModel { get; set; }

        [Inject]
        public ConversationConfigModel conversationConfigModel { get; set; }

        [Inject]
        public RewardConfigModel rewardConfigModel { get; set; }

        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

        [Inject]
        public SceneConfigModel sceneConfigModel { get; set; }

        [Inject]
        public LevelConfigModel levelConfigModel { get; set; }

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        [Inject]
        public JobStateModel jobStateModel { get; set; }

        [Inject]
        public MeetupStateModel meetupStateModel { get; set; }

        [Inject]
        public SkillStateModel skillStateModel { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        [Inject]
        public MakeupStateModel makeupStateModel { get; set; }

        [Inject]
        public ServerTimeService serverTime { get; set; }

        [Inject]
        public MissionNotificationSignal missionNotificationSignal { get; set; }

        [Inject]
        public MissionHudUpdateSignal missionHudUpdateSignal { get; set; }

        [Inject]
        public TriggerMissionWithDelaySignal triggerMissionWithDelaySignal { get; set; }

        [Inject]
        public MissionFailedSignal missionFailedSignal { get; set; }

        [Inject]
        public MissionTaskActivatedSignal missionTaskActivatedSignal { get; set; }

        [Inject]
        public MissionTaskSuccessSignal missionTaskSuccessSignal { get; set; }

        [Inject]
        public StartTutorialByTriggerSignal startTutorialByTriggerSignal { get; set; }

        [Inject]
        public SceneLoadedSignal sceneLoadedSignal { get; set; }

        [Inject]
        public TriggerMissionSignal triggerMissionSignal { get; set; }

        [Inject]
        public SceneTransitionInEndedSignal sceneTransitionInEndedSignal { get; set; }

        [Inject]
        public DailyBonusStateModel dailyBonusStateModel { get; set; }

        [Inject]
        public TabTale.SceneManager.ISceneManager sceneManager { get; set; }

        /// <summary>
        /// Set by GetMissionOnCall when it picks an on-call mission; later calls test it first
        /// through MissionData.HasConversation before scanning every mission.
        /// </summary>
        string _activeCallId = string.Empty;

        /// <summary>
        /// Id of the selector mission that offers template job missions, read from parameters in
        /// ValidateInit.
        /// </summary>
        string _templateJobMissionSelector = string.Empty;
        /// <summary>
        /// Job id forced by DebugSelectTemplateJob for the next template mission; empty means a
        /// random eligible job is picked.
        /// </summary>
        string _debugSelectTemplateJob = string.Empty;

        /// <summary>
        /// Job ids whose start, extend, success and fail events don't update any mission task.
        /// </summary>
        string[] _jobsToIgnore;
        /// <summary>
        /// Minutes a declined template mission waits when other missions are queued.
        /// </summary>
        int _templateMissionDelayAfterDecline;
        /// <summary>
        /// XP the player needs before the template selector is queued.
        /// </summary>
        int _templateJobMissionsStartAfterXp;

        /// <summary>
        /// True while the template flow is underway, which blocks re-queueing and re-adding the
        /// selector. It isn't persisted, so ValidateInit infers it again from the state.
        /// </summary>
        bool _templateJobMissionsActive;

        /// <summary>
        /// Coefficients of the skip cost curve in CalculateDelaySkipCost; the initial values match
        /// the parameter defaults and are overwritten at init.
        /// </summary>
        float _skipTaskDelayParamA = 1f;
        float _skipTaskDelayParamB = 0.5f;


        public MissionStateModel()
        {
        }

        protected override bool ValidateInit()
        {
            // The comma-separated list is split without trimming, so any spaces in the parameter
            // become part of the ids.
            _jobsToIgnore = generalParameterConfigModel.GetString("JobsOutOfMission", "TutorialJob,TutorialJob2,FirstJobAfterTutorial").Split(',');
            _templateJobMissionSelector = generalParameterConfigModel.GetString("TemplateJobMissionSelector", "Template_Job_Selector");
            _templateMissionDelayAfterDecline = generalParameterConfigModel.GetInt("TemplateMissionDelayAfterDecline", 5);
            _templateJobMissionsStartAfterXp = generalParameterConfigModel.GetInt("TemplateJobMissionsStartAfterXp", 100);
            // Parsing with the invariant culture keeps a decimal point valid whatever the device
            // locale is.
            _skipTaskDelayParamA = float.Parse(generalParameterConfigModel.GetString("SkipTaskDelayParamA", "1.0"), System.Globalization.CultureInfo.InvariantCulture);
            _skipTaskDelayParamB = float.Parse(generalParameterConfigModel.GetString("SkipTaskDelayParamB", "0.5"), System.Globalization.CultureInfo.InvariantCulture);

            // A missing state, or one with null lists, is replaced or patched so the rest of the
            // model can rely on non-null lists.
            if (_data == null) {
                _data = new MissionStateData();
            }

            //make sure data is honest
            if (_data.activeMissions == null) {
                _data.activeMissions = new List<MissionData>();
            }

            if (_data.pendingMissionIds == null) {
                _data.pendingMissionIds = new List<string>();
            }

            if (_data.usedPushMissionIds == null) {
                _data.usedPushMissionIds = new List<string>();
            }

            //construct missions from state and config
            SaveLocalConfigsOfTemplateData();

            // Runs once per player because the persisted flag is set on the first pass. The
            // migration resets task statuses before SetMissionContent below rebuilds the tasks.
            if (!playerStateModel.TestAndSetFlag("OneTimeFixTaskStatus_150")) {
                UpdateTo150FixTaskStatus();
            }

            List<MissionData> missionsWithoutConfigs = new List<MissionData>();

            // Template configs were registered again just above, so a template mission's
            // LocalConfig id resolves here. Missions without a config are collected and removed
            // after the loop, because removing them inside the foreach would break the
            // enumeration.
            foreach (MissionData mission in _data.activeMissions) {
                if (SetMissionContent(mission)) {
                    // OnCall missions have no running tasks. Other missions resume their current
                    // step without a HUD update.
                    if (mission.stage != "OnCall") {
                        ActivateMissionTasks(mission, false, false);
                    }
                } else {
                    missionsWithoutConfigs.Add(mission);
                }
            }

            foreach (MissionData mission in missionsWithoutConfigs) {
                Logger.LogError(_loggerModule, "ValidateInit: Mission config can't be found for id=" + mission.id + ". Removing from active missions");
                _data.activeMissions.Remove(mission);
            }

            // Saves the repaired list first; FixDoubleMissions saves again only if it removes a
            // duplicate.
            Save();

            //make sure no double tasks
            FixDoubleMissions();

            // The template flag isn't stored, so it is inferred from a pending template id, or
            // from a template mission or selector that is already active.
            if (!string.IsNullOrEmpty(_data.pendingTemplateMissionId) || IsTemplateMissionInProgress()) {
                _templateJobMissionsActive = true;
            }

            // Scene loads may trigger new missions and deliver a meetup success held by
            // SetMeetupSucessForAfterReload.
            sceneLoadedSignal.AddListener(SceneLoadedTriggerMission);
            sceneTransitionInEndedSignal.AddListener(OnSceneTransiationInEnded);

            return true;
        }

        /// <summary>
        /// Compares with the configured selector id, so it is true for that one mission id only.
        /// </summary>
        public bool IsTemplateSelector(MissionData missionData)
        {
            return missionData.id == _templateJobMissionSelector;
        }

        void OnSceneTransiationInEnded(string sceneName)
        {
            if (sceneName == sceneManager.CurrentScene) {
            }
        }


        string _meetUpSuccessId;
        string _meetUpID;
        /// <summary>
        /// Holds a meetup id whose success is applied on the next load of the current scene, not at
        /// once.
        /// </summary>
        public void SetMeetupSucessForAfterReload(string id)
        {
            _meetUpSuccessId = id;
        }

        public void SceneLoadedTriggerMission(string scene)
        {
            // Any change of scene dispatches the "ChangeScene" trigger so that new missions may be
            // offered.
            if (sceneManager.CurrentScene != sceneManager.PreviousScene) {
                triggerMissionSignal.Dispatch("ChangeScene");
            }


            // The held meetup success runs only when the loaded scene is the current one. It
            // updates the missions, fires the meetup-complete tutorial trigger, and clears the id
            // so it runs once.
            if (scene == sceneManager.CurrentScene && _meetUpSuccessId != null) {
                UpdateMeetupSuccess(_meetUpSuccessId);
                startTutorialByTriggerSignal.Dispatch(new TutorialTriggerData("MeetupComplete", _meetUpSuccessId));
                _meetUpSuccessId = null;
            }
        }

        /// <summary>
        /// Runs before state is read. Meetup times are checked first, then each mission with a
        /// Delayed task whose availability time has passed gets its steps reactivated, which moves
        /// those tasks to InProgress and saves.
        /// </summary>
        protected override void CheckTimesForGetState()
        {
            meetupStateModel.VerifyMeetupTimes();

            foreach (MissionData mission in _data.activeMissions) {
                bool shouldActivate = false;

                foreach (TaskData task in mission.tasks) {
                    // Only flags the mission, so activation runs once per mission however many of
                    // its tasks are due.
                    if (task.status == "Delayed" && serverTime.IsTimeUp(task.availabilityTimeout)) {
                        shouldActivate = true;
                    }
                }

                if (shouldActivate) {
                    ActivateMissionTasks(mission, true);
                }
            }
        }

        /// <summary>
        /// Keeps one mission per id. While an id occurs more than once, an OnCall copy is removed
        /// first, otherwise the first copy. For example, copies Active, OnCall and OnCall lose both
        /// OnCall copies and keep the Active one.
        /// </summary>
        void FixDoubleMissions()
        {
            List<string> missionIds = _data.activeMissions.Select(am => am.id).Distinct().ToList();
            bool fixed_ = false;
            foreach (string id in missionIds) {
                while (_data.activeMissions.Count(am => am.id == id) > 1) {
                    MissionData mission = _data.activeMissions.Where(am => am.id == id && am.stage == "OnCall").FirstOrDefault();
                    if (mission == null) {
                        mission = _data.activeMissions.Where(am => am.id == id).FirstOrDefault();
                    }
                    _data.activeMissions.Remove(mission);
                    fixed_ = true;
                }
            }

            if (fixed_) {
                Save();
            }
        }

        /// <summary>
        /// One-time migration. OnCall missions, and Active ones pushed back to OnCall, get every
        /// task reset to NotStarted. Missions in any other stage have their incomplete tasks
        /// Canceled. Each reset or canceled task also cancels its job or meetup, so activation sets
        /// them up again later.
        /// </summary>
        void UpdateTo150FixTaskStatus()
        {
            foreach (MissionData m in  _data.activeMissions) {
                // Missions without a config are skipped here; ValidateInit drops them afterwards.
                MissionConfigData missionConfig = missionConfigModel.GetConfig(m.id, true);
                if (missionConfig == null) {
                    continue;
                }

                m.SetConfig(missionConfig);

                if (m.stage == "OnCall") {
                    foreach (TaskData task in m.tasks) {
                        task.status = "NotStarted";
                        UpdateTo150CancelJobOrMeetup(missionConfig, task);
                    }
                } else if (m.stage == "Active") {
                    // Active missions return to OnCall, so they wait for their start call again
                    // before any task restarts.
                    m.stage = "OnCall";
                    foreach (TaskData task in m.tasks) {
                        task.status = "NotStarted";
                        UpdateTo150CancelJobOrMeetup(missionConfig, task);
                    }
                } else {
                    foreach (TaskData task in m.tasks) {
                        if (!task.IsComplete()) {
                            task.status = "Canceled";
                            UpdateTo150CancelJobOrMeetup(missionConfig, task);
                        }
                    }
                }
            }
        }

        void UpdateTo150CancelJobOrMeetup(MissionConfigData missionConfig, TaskData task)
        {
            // Finds the task's config by index in the mission config. Tasks with no entry there,
            // such as runtime additional tasks, are skipped. Job tasks cancel their job and Meetup
            // tasks their meetup in the other state models.
            TaskConfigData taskConfig = missionConfig.tasks.FirstOrDefault(t => t.index == task.index);
            if (taskConfig == null) {
                return;
            }

            if (taskConfig.type == "Job") {
                jobStateModel.CancelJob(taskConfig.target, false);
            }

            if (taskConfig.type == "Meetup") {
                meetupStateModel.CancelMeetup(taskConfig.target, false);
            }
        }


        /// <summary>
        /// Returns the stored mission itself, not a clone as GetMissionOnCall and the other lookups
        /// do, so changes to it go straight into the state.
        /// </summary>
        public MissionData GetMissionById(string id)
        {
            return _data.activeMissions.FirstOrDefault(mission => mission.id == id);
        }

        /// <summary>
        /// Takes the in-progress task with the lowest config index and asks it for its
        /// call-to-action scene; a shop scene is reported as "Mall". Returns null when the mission
        /// has no tasks, no task is in progress, or the task has no scene.
        /// </summary>
        public string GetCallToActionSceneForMission(string missionId)
        {
            MissionData mission = GetMissionById(missionId);
            if (!mission.tasks.IsNullOrEmpty()) {
                TaskData task = mission.tasks.Where(t => t.IsInProgress()).OrderBy(t => t.GetConfig().index).FirstOrDefault();
                if (task != null) {
                    string scene = task.GetCallToActionScene(false);
                    if (!string.IsNullOrEmpty(scene)) {
                        SceneConfigData sceneConfig = sceneConfigModel.GetConfig(scene, false);
                        if (sceneConfig != null && sceneConfig.IsShop()) {
                            return "Mall";
                        } else {
                            return scene;
                        }
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Builds a mission's runtime view from its config and saved state; it must run before
        /// tasks are read or activated. It attaches the mission config when none is set and returns
        /// false when none exists, and sets both NPCs. It then creates instances for config and
        /// additional tasks that have none, and drops saved tasks with no config. For missions past
        /// OnCall it back-fills new tasks and binds jobs and meetups. It saves only when something
        /// changed.
        /// </summary>
        public bool SetMissionContent(MissionData mission)
        {
            MissionConfigData missionConfig = mission.GetConfig();
            bool saveNeeded = false;
            if (missionConfig == null) {
                missionConfig = missionConfigModel.GetConfig(mission.id, false);
                if (missionConfig == null) {
                    return false;
                }
                mission.SetConfig(missionConfig);
            }

            // Both NPCs default to "BFF". The call NPC is replaced by the start conversation's NPC
            // only while the mission is on call, since GetActiveConversationId is empty in other
            // stages.
            mission.SetMissionNpc("BFF");

            string convId = mission.GetActiveConversationId();
            mission.SetCallNpc("BFF");
            if (!string.IsNullOrEmpty(convId)) {
                ConversationConfigData conversationConfig = conversationConfigModel.GetConfig(convId, true);
                if (conversationConfig != null) {
                    mission.SetCallNpc(conversationConfig.GetNpcId());
                }
            }

            if (mission.tasks == null) {
                mission.tasks = new List<TaskData>();
            }

            // Config tasks go through Clone before being attached to task instances; additional
            // tasks are appended as stored.
            List<TaskConfigData> taskConfigs = missionConfig.tasks.Select(c => c.Clone()).ToList();
            foreach (TaskConfigData additionalTask in mission.additionalTasks) {
                taskConfigs.Add(additionalTask);
            }

            List<TaskData> newTasks = new List<TaskData>();
            int newestStep = 0;

            foreach (TaskConfigData taskConfig in taskConfigs) {
                // Matching is by index. If the config repeats an index, both entries map to one
                // task and the later entry's config wins.
                TaskData task = mission.tasks.FirstOrDefault(t => t.index == taskConfig.index);
                if (task == null) {
                    task = new TaskData();
                    task.index = taskConfig.index;
                    // A task missing from the saved state gets a status that fits the mission
                    // stage: Success with its success signal for a succeeded mission, Canceled for
                    // a failed one, NotStarted otherwise.
                    if (mission.stage == "Success") {
                        task.status = "Success";
                        missionTaskSuccessSignal.Dispatch(task);
                    } else if (mission.stage == "Failed") {
                        task.status = "Canceled";
                    } else {
                        task.status = "NotStarted";
                    }

                    mission.tasks.Add(task);
                    newTasks.Add(task);
                    saveNeeded = true;
                }

                // newestStep tracks the highest step of any task that has started. New tasks below
                // it are treated as already passed further down: for example, a saved step-2 task
                // InProgress plus a newly added step-1 task marks the new one Success.
                if (task.status != "NotStarted" && newestStep < taskConfig.step) {
                    newestStep = taskConfig.step;
                }

                task.SetConfig(taskConfig);
                task.SetMissionId(mission.id);
            }

            // Saved tasks whose index matched no config entry are removed, so the code after this
            // point can rely on every task having a config.
            List<TaskData> tasksWithoutConfigs = mission.tasks.Where(task => task.GetConfig() == null).ToList();

            if (tasksWithoutConfigs.Count() > 0) {
                foreach (TaskData task in tasksWithoutConfigs) {
                    Logger.LogError(_loggerModule, "SetMissionContent: Missing task config in mission=" + mission.id + ", removing task from mission state.");
                    mission.tasks.Remove(task);
                }
                tasksWithoutConfigs.Clear();
                saveNeeded = true;
            }

            // OnCall missions stop here: no task is activated and no job or meetup is bound until
            // the start call ends.
            if (mission.stage == "OnCall") {
                if (saveNeeded) {
                    Save();
                }
                return true;
            }

            // New tasks of an earlier step than the newest started one count as done. Each new
            // task then goes through ActivateMissionTask, which acts only on tasks at or below the
            // current step.
            foreach (TaskData newTask in newTasks) {
                int taskStep = newTask.GetConfig().step;
                if (taskStep < newestStep && newTask.status != "Success") {
                    newTask.status = "Success";
                    missionTaskSuccessSignal.Dispatch(newTask);
                }

                ActivateMissionTask(mission, newTask);
            }

            // Only tasks up to the current step get their job or meetup object bound; tasks at
            // later steps are left as they are.
            int missionStep = mission.GetCurrentStep();
            foreach (TaskData task in mission.tasks) {
                if (!task.IsOfStepOrBelow(missionStep)) {
                    continue;
                }

                TaskConfigData taskConfig = task.GetConfig();
                // The job object depends on status: the live job while in progress, a stateless
                // job at "FirstChat" before start, and a stateless job at "JobEnded" otherwise.
                // When no job comes back the task becomes Invalid, which GetActiveTasks hides.
                if (taskConfig.type == "Job") {
                    JobData job = null;
                    if (task.status == "InProgress") {
                        job = jobStateModel.GetJobById(taskConfig.target);
                    } else if (task.status == "NotStarted") {
                        job = jobStateModel.GetStatelessJobById(taskConfig.target, "FirstChat");
                    } else {
                        job = jobStateModel.GetStatelessJobById(taskConfig.target, "JobEnded");
                    }
                    task.job = job;
                    if (job == null) {
                        task.status = "Invalid";
                        saveNeeded = true;
                    }
                } else if (taskConfig.type == "Meetup") {
                    MeetupData meetup = null;
                    if (task.status == "InProgress") {
                        meetup = meetupStateModel.GetMeetupById(taskConfig.target);
                    } else if (task.status == "NotStarted") {
                        meetup = meetupStateModel.GetStatelessMeetupById(taskConfig.target, "NotStarted");
                    } else {
                        meetup = meetupStateModel.GetStatelessMeetupById(taskConfig.target, "ChatEnded");
                    }
                    task.meetup = meetup;
                    if (meetup == null) {
                        task.status = "Invalid";
                        saveNeeded = true;
                    }
                } else if (taskConfig.type == "Shopping Quantity") {
                    // Quantity tasks that have already reached their target value are completed
                    // here, with their success signal.
                    if (task.progress >= taskConfig.value && task.status != "Success") {
                        task.status = "Success";
                        missionTaskSuccessSignal.Dispatch(task);
                        saveNeeded = true;
                    }
                }
            }

            if (saveNeeded) {
                Save();
            }

            return true;
        }


        public void DebugActivateMission(string missionText)
        {
            int checkInt = 0;
            // Numeric text is tried as a config index first. If it isn't a number or no config has
            // that index, the text is used as a mission id.
            if (int.TryParse(missionText, out checkInt)) {
                MissionConfigData missionConfig = missionConfigModel.GetConfigByIndex(checkInt);
                if (missionConfig != null) {
                    AddMissionToActiveMissions(missionConfig.id);
                    return;
                }
            }
            AddMissionToActiveMissions(missionText);
        }

        public bool AddMissionToActiveMissions(string missionId, bool ignoreAlreadyStartedMissionAfterDelay = false)
        {
            // Creates an OnCall mission for a config id and returns whether it was added. It
            // refuses the template selector while the template flow is active, an id that is
            // already active, and an unknown id.
            if (_templateJobMissionsActive && missionId == _templateJobMissionSelector) {
                return false;
            }

            MissionData mission = _data.activeMissions.FirstOrDefault(m => m.id == missionId);
            if (mission != null) {
                // The flag only silences the error log for an already active id; the result is
                // still false.
                if (!ignoreAlreadyStartedMissionAfterDelay) {
                    Logger.LogError(_loggerModule, "AddMissionToActiveMissions: Called with already active missionId=" + missionId);
                }

                return false;
            }

            MissionConfigData missionConfig = missionConfigModel.GetConfig(missionId, true);
            if (missionConfig == null) {
                Logger.LogError(_loggerModule, "AddMissionToActiveMissions: Called with illegal missionId=" + missionId);
                return false;
            }

            mission = new MissionData();
            mission.id = missionId;
            mission.SetConfig(missionConfig);
            mission.stage = "OnCall";
            mission.timeout = "2015-01-01T00:00:00Z";

            _data.activeMissions.Add(mission);

            // Content is built while the mission is OnCall, so its tasks are created NotStarted
            // and none is activated yet.
            SetMissionContent(mission);

            // Once active, the id leaves the pending queue so it won't be started from there
            // again.
            if (_data.pendingMissionIds.Contains(missionId)) {
                _data.pendingMissionIds.Remove(missionId);
            }

            bool saved = true;

            // With a start conversation the mission waits on call and is announced only if the
            // call is allowed right now. Without one it becomes Active at once and activates its
            // first step; ActivateMissionTasks saves, so true is returned.
            if (!string.IsNullOrEmpty(missionConfig.startConvId)) {
                saved = Save();

                if (IsConversationAllowed(missionConfig.startConvId)) {
                    missionNotificationSignal.Dispatch(mission);
                }
            } else {
                mission.stage = "Active";
                ActivateMissionTasks(mission, true, true);
                saved = true;
            }

            return saved;
        }

        public MissionData GetMissionOnCall()
        {
            // Returns a clone of a mission whose call can be shown now, or null; callers get a
            // copy, so changes to it aren't stored.
            MissionData returnValue = null;
            if (!string.IsNullOrEmpty(_activeCallId)) {
                returnValue = _data.activeMissions.FirstOrDefault(mission => mission.HasConversation(_activeCallId));
                if (returnValue != null && IsConversationAllowed(_activeCallId)) {
                    return returnValue.Clone();
                }
            }

            // Only the OnCall stage is scanned here, so Failed missions, which IsOnCall also
            // accepts, aren't offered as calls. The first allowed one is remembered.
            foreach (MissionData mission in _data.activeMissions.Where(mission => mission.stage == "OnCall")) {
                if (IsConversationAllowed(mission.GetConfig().startConvId)) {
                    _activeCallId = mission.id;
                    return mission.Clone();
                }
            }

            return null;
        }

        public MissionData GetMissionWithCall(string convId)
        {
            // Looks up the mission by start conversation id and returns a clone or null; every
            // active mission needs a config, since GetConfig() is dereferenced.
            MissionData returnValue = _data.activeMissions.FirstOrDefault(mission => mission.GetConfig().startConvId == convId);
            if (returnValue != null) {
                return returnValue.Clone();
            }
            return null;
        }

        public MissionData GetMissionWithJob(string jobId)
        {
            // Returns the first mission with a Job task targeting jobId, as a clone, whatever the
            // task's status.
            foreach (MissionData mission in _data.activeMissions) {
                TaskData task = mission.tasks.FirstOrDefault(t => t.GetConfig().type == "Job" && t.GetConfig().target == jobId);
                if (task == null) {
                    continue;
                }
                return mission.Clone();
            }

            return null;
        }

        public bool HasMissionWithCreatingPartyTask()
        {
            // Checks task type only, not status or step; the Host Party check below works the same
            // way.
            foreach (MissionData mission in _data.activeMissions) {
                TaskData task = mission.tasks.FirstOrDefault(t => t.GetConfig().type == "Create Party");
                if (task == null) {
                    continue;
                }
                return true;
            }

            return false;
        }

        public bool HasMissionWithHostPartyTask()
        {
            foreach (MissionData mission in _data.activeMissions) {
                TaskData task = mission.tasks.FirstOrDefault(t => t.GetConfig().type == "Host Party");
                if (task == null) {
                    continue;
                }
                return true;
            }

            return false;
        }

        public void MissionCallEnded(string convId, string result)
        {
            // Handles the end of a start call. The mission is found by start conversation id and
            // must still be OnCall; otherwise the call is ignored with a log.
            MissionData mission = _data.activeMissions.FirstOrDefault(m => m.GetConfig().startConvId == convId);
            if (mission == null) {
                Logger.LogWarning(_loggerModule, "MissionCallEnded: Can't find active mission with convId=" + convId);
                return;
            }

            if (mission.stage != "OnCall") {
                Logger.LogError(_loggerModule, "MissionCallEnded: Got convId=" + convId + " which is start call of mission id=" + mission.id + " which is not in OnCall stage, suggesting notificaiton-manager error. Ignoring call.");
                return;
            }

            string missionType = mission.GetMissionType();
            // Standard missions become Active and start their first step. Selector missions end at
            // once, with the call result choosing the next mission. Template missions end when the
            // result names one of their next missions, and otherwise become Active. Other types
            // change nothing.
            switch (missionType) {
            case "Standard": {
                    startTutorialByTriggerSignal.Dispatch(new TutorialTriggerData("MissionStartConvComplete", mission.id));
                        
                    mission.stage = "Active";
                    ActivateMissionTasks(mission, true, true);
                }
                break;
            case "Selector": {
                        startTutorialByTriggerSignal.Dispatch(new TutorialTriggerData("MissionStartConvComplete", mission.id));
                        
                    EndMission(mission.id, result);
                }
                break;
            case "Template": {
                    NextMission nextMission = mission.GetConfig().nextMissions.FirstOrDefault(n => n.id == result);
                    if (nextMission != null) {
                        // delayTemplate=true lets EndMission push the template unlock time back
                        // when other missions are queued.
                        EndMission(mission.id, result, true);
                        return;
                    }

                    mission.stage = "Active";
                    ActivateMissionTasks(mission, true, true);
                }
                break;
            }

        }

        public void AvailabilityTimerEnded(TaskData task)
        {
            // A task whose mission is no longer active is ignored.
            MissionData mission = _data.activeMissions.FirstOrDefault(m => m.id == task.GetMisisonId());
            if (mission == null) {
                return;
            }

            // The stored instance is found by task index, so changes land in the saved state and
            // not on the object passed in.
            TaskData taskInstance = mission.tasks.FirstOrDefault(t => t.index == task.index);

            // A normal task is activated with the UI flag, which skips the timer check and may
            // take the player into the job or meetup. A reward delay task is completed instead.
            if (!taskInstance.IsRewardDelay()) {
                ActivateMissionTask(mission, taskInstance, true);
                Save();

                MissionHudUpdateData updateData = new MissionHudUpdateData();
                updateData.updatedMissions.Add(mission);
                missionHudUpdateSignal.Dispatch(updateData);
            } else {
                UpdateTaskSuccess(mission, taskInstance);
            }
        }

        void ActivateMissionTasks(MissionData mission, bool save = false, bool updateHud = false)
        {
            // Activates the current step and repeats while activation finishes that step, so tasks
            // that complete on activation can carry the mission through several steps in one call.
            // For example, a step-1 skill task already met turns Success, the current step moves
            // to 2, and the loop activates step 2. OnCall missions are left alone.
            if (mission.stage == "OnCall") {
                return;
            }

            bool stepActive = true;
            int missionStep;

            while (stepActive) {
                int currentStep = mission.GetCurrentStep();

                foreach (TaskData task in mission.tasks.Where(t => t.IsOfStep(currentStep))) {
                    ActivateMissionTask(mission, task);
                }

                missionStep = mission.GetCurrentStep();
                stepActive = (missionStep != currentStep);
            }

            // Once an Active mission has nothing incomplete, it gets a reward delay task the first
            // time one is configured, and otherwise becomes Success at once.
            if (mission.stage == "Active") {
                if (mission.tasks.Count(t => !t.IsComplete()) == 0) {
                    MissionConfigData missionConfig = mission.GetConfig();
                    if (missionConfig.rewardDelayTimeout > 0 && mission.additionalTasks.Count(t => t.IsRewardDelay()) == 0) {
                        GenerateRewardDelayTask(mission);
                    } else {
                        mission.stage = "Success";
                    }
                }   
            }

            Save();

            // The HUD is told the mission is new, as used right after a mission becomes Active.
            if (updateHud) {
                MissionHudUpdateData updateData = new MissionHudUpdateData();
                updateData.newMissions.Add(mission);
                missionHudUpdateSignal.Dispatch(updateData);
            }
        }

        void ActivateMissionTask(MissionData mission, TaskData task, bool endAvailableTimeoutFromUi = false)
        {
            // Moves one task forward if it is at or below the current step and NotStarted or
            // Delayed. Starting sets InProgress, then by type either opens the job or meetup,
            // completes checks already met, or leaves the task waiting for events.
            TaskConfigData taskConfig = task.GetConfig();
            string taskType = taskConfig.type;

            if (mission.stage == "OnCall") {
                return;
            }

            if (!task.IsOfStepOrBelow(mission.GetCurrentStep())) {
                return;
            }

            if (task.status != "NotStarted" && task.status != "Delayed") {
                return;
            }

            // A NotStarted task with an availability delay first becomes Delayed and gets a
            // preview job or meetup attached. For example, a delay of 30 minutes at 10:00 local
            // time stores 10:30 in server format; CheckTimesForGetState or AvailabilityTimerEnded
            // starts the task later.
            if (task.status == "NotStarted" && taskConfig.availabilityDelayTimeout > 0) {
                DateTime newTime = serverTime.GetLocalTime();
                newTime = newTime.AddMinutes(taskConfig.availabilityDelayTimeout);
                task.status = "Delayed";
                task.availabilityTimeout = serverTime.ToServerString(newTime);

                if (taskConfig.type == "Job") {
                    task.job = jobStateModel.GetStatelessJobById(taskConfig.target, "FirstChat");
                }

                if (taskConfig.type == "Meetup") {
                    task.meetup = meetupStateModel.GetStatelessMeetupById(taskConfig.target, "NotStarted");
                }

                // The activated signal also fires when a task enters its delay, so listeners see
                // Delayed tasks too.
                missionTaskActivatedSignal.Dispatch(task);

                return;
            }

            // A Delayed task starts only once its time is up, unless the UI flag forces it.
            if (!endAvailableTimeoutFromUi && task.status == "Delayed" && !serverTime.IsTimeUp(task.availabilityTimeout)) {
                return;
            }

            // Set before the type handling, so a task that is checked and completed at once goes
            // from InProgress straight to Success.
            task.status = "InProgress";

            if (taskType == "Job") {
                ActivateJobOfTask(task);
            } else if (taskType == "Meetup") {
                ActivateMeetupOfTask(task);
            } else if (taskType == "Makeup CategoryAndTag") {
                // Makeup tag and skill tasks succeed on activation when the player already meets
                // them; otherwise they wait for purchase or skill events, like the event-driven
                // types listed next.
                if (makeupStateModel.HasItemWithTag(taskConfig.target, taskConfig.tags)) {
                    task.status = "Success";
                    missionTaskSuccessSignal.Dispatch(task);
                }
            } else if (taskType == "Skill") {
                if (skillStateModel.GetLevelOfSkill(taskConfig.target) >= taskConfig.value) {
                    task.status = "Success";
                    missionTaskSuccessSignal.Dispatch(task);
                }
            } else if (taskType == "Shopping Category"
                       || taskType == "Shopping Quantity"
                       || taskType == "Shopping Shop"
                       || taskType == "Shopping Style"
                       || taskType == "Shopping Tag"
                       || taskType == "Makeup Category"
                       || taskType == "Dressup"
                       || taskType == "Create Party"
                       || taskType == "Host Party"
                       || taskType == "Tutorial Step") {
                //do nothing
            } else if (taskType == "Reward Delay") {
                // A reward delay whose wait is over completes through UpdateTaskSuccess, which can
                // mark the whole mission Success.
                UpdateTaskSuccess(mission, task);
            } else {
                Logger.LogError(_loggerModule, "ActivateMissionTask: Found task with unknown type=" + taskType);
            }

            // Tasks with an availability delay got this signal when they became Delayed, so here
            // it is sent only for tasks configured without a delay.
            if (task.GetConfig().availabilityDelayTimeout == 0) {
                missionTaskActivatedSignal.Dispatch(task);
            }

            // With the UI flag and outside the first tutorial, the player is taken straight into
            // the job or meetup when it is in the current building and nothing else is open;
            // switching to the current scene reloads it.
            if (endAvailableTimeoutFromUi && !tutorialStateModel.IsFirstTutorialActive) {
                if(taskType == "Job" && task.job != null) {
                    if(task.job.GetConfig().buildingId == sceneManager.CurrentScene && jobStateModel.currentJob == null && meetupStateModel.currentMeetup == null) {
                        jobStateModel.EnterJob(task.job.id);
                        sceneManager.SwitchScene(sceneManager.CurrentScene);    
                    }
                } else if(taskType == "Meetup" && task.meetup != null) {
                    if(task.meetup.GetConfig().buildingId == sceneManager.CurrentScene && jobStateModel.currentJob == null && meetupStateModel.currentMeetup == null) {
                        meetupStateModel.EnterMeetup(task.meetup.id);
                        sceneManager.SwitchScene(sceneManager.CurrentScene);    
                    }
                }
            }
        }

        bool ActivateJobOfTask(TaskData task)
        {
            // Adds the job to the active jobs and keeps the returned job object on the task. It
            // returns false and logs an error when the task isn't a Job task, the job config is
            // unknown, or no job comes back.
            TaskConfigData taskConfig = task.GetConfig();
            if (taskConfig.type != "Job") {
                Logger.LogError(_loggerModule, "ActivateJobOfTask: Called with task of type " + taskConfig.type);
                return false;
            }

            if (jobConfigModel.GetConfig(task.GetConfig().target, false) == null) {
                Logger.LogError(_loggerModule, "ActivateJobOfTask: Called for task with illegal jobId=" + taskConfig.target);
                return false;
            }

            jobStateModel.AddJobToActiveJobs(taskConfig.target);
            task.job = jobStateModel.GetJobById(taskConfig.target);

            if (task.job == null) {
                Logger.LogError(_loggerModule, "ActivateJobOfTask: Called for task with illegal jobId=" + taskConfig.target);
                return false;
            }

            return true;
        }

        bool ActivateMeetupOfTask(TaskData task)
        {
            // Same steps for meetups, with no config check before adding.
            TaskConfigData taskConfig = task.GetConfig();
            if (taskConfig.type != "Meetup") {
                Logger.LogError(_loggerModule, "ActivateMeetupOfTask: Called with task of type " + taskConfig.type);
                return false;
            }
            meetupStateModel.AddMeetupToActiveMeetups(taskConfig.target);
            task.meetup = meetupStateModel.GetMeetupById(taskConfig.target);

            if (task.meetup == null) {
                Logger.LogError(_loggerModule, "ActivateMeetupOfTask: Called for task with illegal meetupId=" + taskConfig.target);
                return false;
            }
            return true;
        }

        public void GenerateRewardDelayTask(MissionData mission)
        {
            // Appends a Reward Delay task one step past the last step, already Delayed until local
            // time plus rewardDelayTimeout minutes. Its config goes into additionalTasks, so
            // SetMissionContent rebuilds it on load. For example, tasks at steps 1 and 2 with a
            // highest index of 5 give step 3 and index 15.
            MissionConfigData missionConfig = mission.GetConfig();

            TaskConfigData taskConfig = new TaskConfigData();
            taskConfig.type = "Reward Delay";
            taskConfig.availabilityDelayTimeout = missionConfig.timeout;
            taskConfig.target = missionConfig.rewardDelayTaskDescription;
            taskConfig.step = mission.GetMaxStep() + 1;
            taskConfig.index = mission.tasks.Max(task => task.index) + 10;
            taskConfig.availabilityDelayTimeout = missionConfig.rewardDelayTimeout;

            mission.additionalTasks.Add(taskConfig);

            TaskData task = new TaskData();
            task.index = taskConfig.index;
            task.SetConfig(taskConfig);

            DateTime newTime = serverTime.GetLocalTime();
            newTime = newTime.AddMinutes(taskConfig.availabilityDelayTimeout);
            task.status = "Delayed";
            task.availabilityTimeout = serverTime.ToServerString(newTime);
            task.SetMissionId(mission.id);
            mission.tasks.Add(task);
        }


        public bool GenerateSkillTask(string jobId)
        {
            // For the first mission whose config has a task targeting jobId, adds an InProgress
            // Skill task for each job restriction the player can't meet and no existing task
            // covers. Each new task is placed at the job task's step and goes into both tasks and
            // additionalTasks.
            MissionData mission = _data.activeMissions.FirstOrDefault(m => m.GetConfig().tasks.Count(t => t.target == jobId) > 0);
            if (mission == null) {
                Logger.LogWarning(_loggerModule, "UpdateMissionSkillTask: Can't find mission containing task with jobId=" + jobId);
                return false;
            }
            TaskConfigData task = mission.GetConfig().tasks.FirstOrDefault(t => t.target == jobId);

            JobData job = jobStateModel.GetJobById(jobId);
            if (job == null) {
                Logger.LogError(_loggerModule, "UpdateMissionSkillTask: Can't find job with jobId=" + jobId);
                return false;
            }

            bool generatedSkillTask = false;

            foreach (RestrictionData restriction in job.GetConfig().restrictions) {
                if (skillStateModel.CanPlayerMatchRestriction(restriction)) {
                    continue;
                }

                if (mission.tasks.FirstOrDefault(t => t.IsTaskOfSkill(restriction.type)) != null) {
                    continue;
                }

                // The index is the first free number after the job task's index, so the new task
                // sorts right behind it.
                TaskData skillTask = CreateSkillTask(restriction.type, restriction.value, GetAvailableIndex(mission.tasks, task), task.step);
                skillTask.SetMissionId(mission.id);

                mission.tasks.Add(skillTask);
                mission.additionalTasks.Add(skillTask.GetConfig());
                generatedSkillTask = true;
            }

            // Saves and refreshes the HUD only when at least one skill task was added; the result
            // says whether any was.
            if (generatedSkillTask) {
                Save();

                MissionHudUpdateData missionHudUpdateData = new MissionHudUpdateData();
                missionHudUpdateData.updatedMissions.Add(mission);
                missionHudUpdateSignal.Dispatch(missionHudUpdateData);
            }

            return generatedSkillTask;
        }

        int GetAvailableIndex(List<TaskData> tasks, TaskConfigData previousTask)
        {
            // For example, a previous index 3 with indexes 4 and 5 taken returns 6.
            int testIndex = previousTask.index + 1;

            while (tasks.FirstOrDefault(t => t.GetConfig().index == testIndex) != null) {
                testIndex += 1;
            }

            return testIndex;
        }

        TaskConfigData CreateSkillTaskConfig(string target, int value, int index, int step = 1)
        {
            TaskConfigData task = new TaskConfigData();
            task.type = "Skill";
            task.index = index;
            task.step = step;
            task.target = target;
            task.value = value;

            return task;
        }

        TaskData CreateSkillTask(string target, int value, int index, int step)
        {
            TaskConfigData taskConfig = CreateSkillTaskConfig(target, value, index, step);
            TaskData task = new TaskData();
            task.index = index;
            // Skill tasks start InProgress and skip activation; a later skill event completes
            // them.
            task.status = "InProgress";
            task.SetConfig(taskConfig);

            return task;
        }


        public bool HasViableMissionsInQueue()
        {
            // An empty queue gives false; otherwise true as soon as one queued mission's level
            // restriction is met by the player's level.
            if (_data.pendingMissionIds.Count() == 0) {
                return false;
            }

            int playerLevel = playerStateModel.GetState().level;

            foreach (string missionId in _data.pendingMissionIds) {
                MissionConfigData config = missionConfigModel.GetConfig(missionId, true);
                if (config.IsLevelRestrictionMet(playerLevel)) {
                    return true;
                }
            }

            return false;
        }

        List<NextMission> GetNextMissions(string conversationResult, MissionData completeMission)
        {
            // Standard missions that list both success and fail outcomes keep only the entries
            // whose onFail matches the mission's Failed stage; otherwise all entries are kept, in
            // both cases ordered by index. For example, A (success, index 2), B (fail, index 1)
            // and C (success, index 0) give C, A for a succeeded mission. Selector missions keep
            // the entries whose id equals the conversation result. Any other type returns itself
            // as the single next mission.
            List<NextMission> nextMissionChoice = completeMission.GetConfig().nextMissions;

            List<NextMission> returnValue = null;

            if (completeMission.IsStandard()) {
                bool isFailed = completeMission.stage == "Failed";
                bool hasFailed = nextMissionChoice.Count(mission => mission.onFail == true) > 0;
                bool hasSucceded = nextMissionChoice.Count(mission => mission.onFail == false) > 0;
                if (hasFailed && hasSucceded) //in case of Outcome 2.0
                {
                    returnValue = nextMissionChoice.Where(mission => mission.onFail == isFailed).OrderBy(mission => mission.index).ToList();
                } else {
                    returnValue = nextMissionChoice.OrderBy(mission => mission.index).ToList();
                }
            } else if (completeMission.IsSelector()) {
                returnValue = nextMissionChoice.Where(mission => mission.id == conversationResult).ToList();

                if (returnValue.IsNullOrEmpty()) {
                    Logger.LogError(_loggerModule, "EndMission: Finished selector missionId=" + completeMission.id + " but with empty conversation result, check lines type in mission phone call.");
                }
            } else {
                returnValue = new List<NextMission>();
                returnValue.Add(new NextMission(completeMission.id, false, 0));
            }

            return returnValue;
        }

        public bool HasMissionsOnCall(string excludeId = "")
        {
            // Failed missions count too, through IsOnCall; excludeId leaves one mission out of the
            // count.
            if (string.IsNullOrEmpty(excludeId)) {
                return _data.activeMissions.Count(mission => mission.IsOnCall()) > 0;
            } else {
                return _data.activeMissions.Count(mission => mission.IsOnCall() && mission.id != excludeId) > 0;
            }
        }

        public void EndMission(string missionId, string conversationResult = "", bool delayTemplate = false)
        {
            // Ends an active mission. Standard missions queue their follow-ups. Template missions
            // and the template selector set the pending template id and its unlock time. Other
            // selectors start their chosen next mission at once.
            MissionData completeMission = _data.activeMissions.FirstOrDefault(mission => mission.id == missionId);
            if (completeMission == null) {
                Logger.LogError(_loggerModule, "EndMission: Couldn't find acive mission with missionId=" + missionId);
                return;
            }

            if (completeMission.stage == "Failed") {
                missionFailedSignal.Dispatch();
            }

            List<NextMission> returnValue = GetNextMissions(conversationResult, completeMission);

            if (completeMission.IsStandard()) {
                foreach (NextMission nextMission in returnValue) {
                    // Ids already queued or already active are skipped, so nothing is queued
                    // twice.
                    if (!_data.pendingMissionIds.Contains(nextMission.id)
                        && _data.activeMissions.Any(x => x.id == nextMission.id) == false) {
                        _data.pendingMissionIds.Add(nextMission.id);
                    }
                }
            } else { //selector or templateSelector
                // && binds tighter than ||: this covers template missions, and the selector whose
                // id is the configured template selector.
                bool isTemplateRelated = completeMission.IsTemplate() || completeMission.IsSelector() && completeMission.id == _templateJobMissionSelector;
                if (isTemplateRelated) {
                    string templateMissionId;
                    // For the selector, and for a template call result other than the three fixed
                    // replies, the result itself becomes the next template id. Otherwise the
                    // mission's own LocalConfig_ id is reused, and
                    // AddTemplateMissionToActiveMissions strips its prefix to run the same
                    // template again.
                    if (completeMission.IsSelector()
                        || !string.IsNullOrEmpty(conversationResult)
                        && conversationResult != "GoNow"
                        && conversationResult != "GoLater"
                        && conversationResult != "StartJob") {
                        templateMissionId = conversationResult;
                    } else {
                        templateMissionId = completeMission.id;
                    }

                    
                    _data.pendingTemplateMissionId = templateMissionId;

                    // A declined template waits _templateMissionDelayAfterDecline minutes only
                    // when other missions are queued; for example, a delay of 5 unlocks it five
                    // minutes from now. Otherwise the unlock time is set a minute in the past, so
                    // it can start at the next trigger.
                    if (delayTemplate && !_data.pendingMissionIds.IsNullOrEmpty()) {
                        _data.templateJobMissionUnlockTime = serverTime.ToServerString(serverTime.GetLocalTime().AddMinutes(_templateMissionDelayAfterDecline));
                    } else {
                        _data.templateJobMissionUnlockTime = serverTime.ToServerString(serverTime.GetLocalTime().AddMinutes(-1));
                    }
                } else {
                    NextMission nextMission = returnValue.FirstOrDefault();
                    // A non-template selector with no next mission returns here, before removal,
                    // so it stays in the active list.
                    if (nextMission == null) {
                        Logger.LogError(_loggerModule, "EndMission: Finished selector missionId=" + missionId + " with empty next mission list. Check GLD");
                        return;
                    }
                    AddMissionToActiveMissions(nextMission.id);
                }
            }

            // The mission is removed, saved, and handed to the HUD as a removed mission. A delayed
            // activation trigger follows for everything except selectors.
            _data.activeMissions.Remove(completeMission);
            Save();

            MissionHudUpdateData updateData = new MissionHudUpdateData();
            updateData.removedMisisons.Add(completeMission);
            missionHudUpdateSignal.Dispatch(updateData);

            if (!completeMission.IsSelector()) {
                TriggerMissionActivationWithDelay();
            }
        }

        int CountNarativeMissions()
        {
            // Active plus queued missions, minus one while a template mission or selector is
            // active. For example, one active template mission and an empty queue give 0, which
            // UpdateJobSuccess and TriggerMissionActivation treat as no narrative missions.
            int returnValue = _data.activeMissions.Count() + _data.pendingMissionIds.Count();
            if (IsTemplateMissionInProgress()) {
                returnValue -= 1; //template mission hides other narrative missions
            }

            return returnValue;
        }

        public void TriggerMissionActivationWithDelay()
        {
            triggerMissionWithDelaySignal.Dispatch();
        }

        void AddFirstMissionToActiveMissions()
        {
            // Starts the configured first mission, using the default id when the parameter is
            // missing.
            string firstMissionAfterTutorial = generalParameterConfigModel.GetString("FirstMissionAfterTutorial", "10220");
            AddMissionToActiveMissions(firstMissionAfterTutorial);
        }


        [Inject]
        public TutorialActivationConfigModel tutorialActivationConfigModel { get; set; }

        bool CollidesWithActiveTutorial(string missionId)
        {
            // A mission collides when any tutorial is active and the mission has a tutorial of its
            // own that isn't the one in progress; a mission without a tutorial never collides.
            string tutorial = tutorialActivationConfigModel.GetTutorialForMission(missionId);
            if (tutorialStateModel.IsTutorialInProgress(tutorial)) {
                return false;
            }

            return tutorialStateModel.IsAnyTutorialActive && !string.IsNullOrEmpty(tutorial);
        }

        bool TriggerPushMissionActivaion(int playerLevel)
        {
            // Goes through the configured comma-separated push missions in order and handles the
            // first one that is unused, known, not blocked by a tutorial and within the player's
            // level. That mission is added unless it is already active, recorded as used and
            // saved, and true is returned, so at most one push mission is handled per trigger.
            string pushMissionIds = generalParameterConfigModel.GetString("PushMissions", string.Empty);

            if (pushMissionIds != string.Empty) {

                var pushMissions = generalParameterConfigModel.GetString("PushMissions", string.Empty).Split(',');

                foreach (string missionId in pushMissions) {
                    if (_data.usedPushMissionIds.Contains(missionId)) {
                        continue;
                    }

                    MissionConfigData config = missionConfigModel.GetConfig(missionId, true);
                    if (config == null) {
                        Logger.LogWarning(_loggerModule, "TriggerMissionActivation: Found id in pushMissionIds without matching config. Please fix GLD. id=" + missionId);
                        continue;
                    }

                    if (CollidesWithActiveTutorial(missionId)) {
                        continue;
                    }

                    if (config.minLevel > playerLevel) {
                        continue;
                    }

                    if (_data.activeMissions.Count(mission => mission.id == config.id) == 0) {
                        AddMissionToActiveMissions(config.id);
                    }
                    // The id is marked used even when the mission was already active or adding it
                    // returned false, so each push mission is handled only once.
                    _data.usedPushMissionIds.Add(missionId);
                    Save();

                    return true;
                }
            }

            return false;
        }

        void AddTemplateSelectorMissionToPendingMissions()
        {
            int xp = playerStateModel.GetState().xp;

            if (_data.pendingMissionIds == null) {
                _data.pendingMissionIds = new List<string>();
            }

            // Queues the template selector once the player's XP reaches the threshold, if it isn't
            // queued already.
            if (xp >= _templateJobMissionsStartAfterXp && !_data.pendingMissionIds.Contains(_templateJobMissionSelector)) {
                _data.pendingMissionIds.Add(_templateJobMissionSelector);
                Save();
            }
        }

        public void TriggerMissionActivation()
        {
            // Decides what to start next and stops at the first case that applies. The order is:
            // the first mission after the tutorial when nothing narrative runs and there are no
            // jobs, the daily gift tutorial mission, one push mission, the first queued mission
            // that passes the checks, and finally the pending template mission.
            MissionConfigData config = null;
            string missionToActivate = string.Empty;

            int playerLevel = playerStateModel.GetState().level;

            if (tutorialStateModel.IsFirstTutorialComplete() && CountNarativeMissions() == 0 && jobStateModel.HasNoJobs()) {
                AddFirstMissionToActiveMissions();
                return;
            }

            if (!_templateJobMissionsActive) {
                AddTemplateSelectorMissionToPendingMissions();
            }

            bool dailyGiftTutorialTriggered = TriggerDailyGiftTutorialMissionActivation();
            if (dailyGiftTutorialTriggered) {
                return;
            }

            bool pushMissionTriggered = TriggerPushMissionActivaion(playerLevel);
            if (pushMissionTriggered) {
                return;
            }

            // Nothing queued and no template pending ends the trigger here.
            if (_data.pendingMissionIds.Count() == 0 && string.IsNullOrEmpty(_data.pendingTemplateMissionId)) {
                return;
            }

            List<string> missionIdsToRemove = new List<string>();

            // Queued ids are checked in queue order. Ids to drop are collected and removed after
            // the loop. AddMissionToActiveMissions removes a started id from this same list, which
            // is why the loop breaks right after a successful add.
            foreach (string missionId in _data.pendingMissionIds) {
                config = missionConfigModel.GetConfig(missionId, true);
                if (config == null) {
                    Logger.LogError(_loggerModule, "TriggerMissionActivation: Found id in pendingMissionIds without matching config. Please fix GLD. id=" + missionId);
                    missionIdsToRemove.Add(missionId);
                    continue;
                }
                if (CollidesWithActiveTutorial(missionId)) {
                    continue;
                }

                if (config.minLevel > playerLevel) {
                    continue;
                }
                
                // Only one mission of a mutually exclusive group may be active; the others stay
                // queued.
                if (!string.IsNullOrEmpty(config.mutualyExclusiveGroup)) {
                    if (_data.activeMissions.Count(am => am.GetConfig().mutualyExclusiveGroup == config.mutualyExclusiveGroup) > 0) {
                        continue;
                    }
                }

                // A queued id that is already active is dropped from the queue with an error.
                if (_data.activeMissions.Count(mission => mission.id == config.id) > 0) {
                    Logger.LogError(_loggerModule, "TriggerMissionActivation: pendingMission already exists in activeMissions. mission id=" + missionId);
                    missionIdsToRemove.Add(missionId);
                    continue;
                }

                bool success = AddMissionToActiveMissions(config.id);

                if (success) {
                    missionToActivate = missionId;
                    // Starting the selector switches the template flow on, so it isn't queued or
                    // added again.
                    if (missionToActivate == _templateJobMissionSelector) {
                        _templateJobMissionsActive = true;
                    }
                    break;
                }
            }

            if (missionIdsToRemove.Count() > 0) {
                foreach (string missionId in missionIdsToRemove) {
                    _data.pendingMissionIds.Remove(missionId);
                }
                Save();
            }

            if (missionToActivate != string.Empty) {
                _data.pendingMissionIds.Remove(missionToActivate);
                Save();
                return;
            }

            // The template mission starts only when the number of Active missions is at most the
            // cap, a template id is pending, and its unlock time has passed. With the default cap
            // of 0, it starts only when no mission is Active.
            int templateActiveMissionsCap = generalParameterConfigModel.GetInt("TemplateActiveMissionsCap", 0);
            int activeMissionsCount = _data.activeMissions.Count(mission => mission.stage == "Active");
            if (activeMissionsCount <= templateActiveMissionsCap && !string.IsNullOrEmpty(_data.pendingTemplateMissionId) && serverTime.IsTimeUp(_data.templateJobMissionUnlockTime)) {
                AddTemplateMissionToActiveMissions();
            }
        }

        bool TriggerDailyGiftTutorialMissionActivation()
        {
            // Adds the daily bonus tutorial mission when the daily bonus model allows its
            // tutorial. The result is true only if the mission was added by this call, so an
            // already active one lets the trigger go on to the other cases.
            if (!dailyBonusStateModel.CanStartDailyBonusTutorial()) {
                return false;
            }

            string missionId = dailyBonusStateModel.GetDailyBonusTutorialMissionId();
            if (string.IsNullOrEmpty(missionId)) {
                Logger.LogWarning(_loggerModule, "TriggerMissionActivation: Can't find daily bonus tutorial id param");
                return false;
            }

            MissionConfigData config = missionConfigModel.GetConfig(missionId, true);
            if (config == null) {
                Logger.LogWarning(_loggerModule, "TriggerMissionActivation: Can't find daily bonus tutorial mission for id: " + missionId);
                return false;
            }

            bool success = false;

            if (_data.activeMissions.Count(m => m.id == config.id) == 0) {
                success = AddMissionToActiveMissions(config.id);
            }

            return success;
        }

        public void UpdateJobStart(string jobId)
        {
            // Refreshes the job object on the first task, in the first active mission, whose
            // target matches this job id, then saves and updates the HUD; only one task is
            // refreshed.
            if (_jobsToIgnore.Contains(jobId)) {
                return;
            }

            foreach (MissionData mission in _data.activeMissions) {
                TaskData task = mission.tasks.FirstOrDefault(t => t.GetConfig().target == jobId);
                if (task == null) {
                    continue;
                }

                task.job = jobStateModel.GetJobById(task.GetConfig().target);

                Save();

                MissionHudUpdateData updateData = new MissionHudUpdateData();
                updateData.updatedMissions.Add(mission);
                missionHudUpdateSignal.Dispatch(updateData);

                break;
            }
        }

        public void UpdateMeetupStart(string meetupId)
        {
            // The same refresh for a started meetup, matched by target only.
            foreach (MissionData mission in _data.activeMissions) {
                TaskData task = mission.tasks.FirstOrDefault(t => t.GetConfig().target == meetupId);
                if (task == null) {
                    continue;
                }

                task.meetup = meetupStateModel.GetMeetupById(task.GetConfig().target);

                Save();

                MissionHudUpdateData updateData = new MissionHudUpdateData();
                updateData.updatedMissions.Add(mission);
                missionHudUpdateSignal.Dispatch(updateData);

                break;
            }
        }

        public void UpdateJobExtend(string jobId)
        {
            // Refreshes the task's job object after an extension, so the task holds the job as the
            // job model now returns it.
            if (_jobsToIgnore.Contains(jobId)) {
                return;
            }

            foreach (MissionData mission in _data.activeMissions) {
                TaskData task = mission.tasks.FirstOrDefault(t => t.GetConfig().target == jobId);
                if (task == null) {
                    continue;
                }

                task.job = jobStateModel.GetJobById(task.GetConfig().target);

                Save();

                MissionHudUpdateData updateData = new MissionHudUpdateData();
                updateData.updatedMissions.Add(mission);
                missionHudUpdateSignal.Dispatch(updateData);

                break;
            }
        }

        void UpdateTaskSuccess(MissionData mission, TaskData task)
        {
            // Marks a task Success and signals it. If every task is now Success, the mission gets
            // a reward delay task when one is configured and this task isn't that delay; otherwise
            // it becomes Success. If tasks remain and the current step has moved past this task's
            // step, the next step is activated. The HUD update is flagged as having new successes.
            int taskStep = task.GetConfig().step;

            task.status = "Success";
            missionTaskSuccessSignal.Dispatch(task);

            if (mission.tasks.Count(t => t.status != "Success") == 0) {
                if (!task.IsRewardDelay() && mission.GetConfig().rewardDelayTimeout  > 0) {
                    GenerateRewardDelayTask(mission);
                } else {
                    mission.stage = "Success";
                }
            } else if (taskStep != mission.GetCurrentStep()) {
                ActivateMissionTasks(mission);
            }
                
            Save();

            MissionHudUpdateData updateData = new MissionHudUpdateData();
            updateData.updatedMissions.Add(mission);
            updateData.hasNewSuccessTasks = true;
            missionHudUpdateSignal.Dispatch(updateData);
        }

        void CheckMissionSuccessAfterEvent(MissionData mission, int finishedTasksBefore)
        {
            // Activation may advance steps or finish the mission. The HUD update is flagged as
            // having new successes when the Success count is higher than the count taken before
            // the event.
            ActivateMissionTasks(mission, true);

            int finishedTasksNow = mission.tasks.Count(t => t.status == "Success");

            MissionHudUpdateData updateData = new MissionHudUpdateData();
            updateData.updatedMissions.Add(mission);
            if (finishedTasksNow > finishedTasksBefore) {
                updateData.hasNewSuccessTasks = true;
            }
            missionHudUpdateSignal.Dispatch(updateData);
        }

        public void UpdateMissionsAfterEvent(string taskType, string target = "", int value = 0, string[] tags = null)
        {
            // Offers one event to the current-step tasks of every active mission. In each mission
            // where tasks completed, their success signals fire and the mission is re-checked. For
            // example, a purchase that completes the last step-1 task makes activation start step
            // 2.
            foreach (MissionData mission in _data.activeMissions) {
                int finishedTasksBefore = mission.tasks.Count(t => t.status == "Success");

                List<TaskData> doneTasks = mission.UpdateAfterEvent(taskType, target, value, tags);
                if (doneTasks.Count() > 0) {
                    foreach (TaskData task in doneTasks) {
                        missionTaskSuccessSignal.Dispatch(task);
                    }
                    CheckMissionSuccessAfterEvent(mission, finishedTasksBefore);
                }
            }
        }

        public void UpdateJobSuccess(string jobId)
        {
            // The first job after the tutorial, or any job success while no narrative mission
            // runs, only triggers the next mission and updates no task.
            if (jobId == "FirstJobAfterTutorial" || CountNarativeMissions() == 0) {
                TriggerMissionActivationWithDelay();
                return;
            }

            if (_jobsToIgnore.Contains(jobId)) {
                return;
            }

            UpdateMissionsAfterEvent("Job", jobId);
        }

        public void UpdateMeetupSuccess(string meetupId)
        {
            UpdateMissionsAfterEvent("Meetup", meetupId);
        }

        public void UpdateTaskFail(string taskType, string target)
        {
            // Fails the first mission that holds a task of this type and target: that task becomes
            // Failed and the mission Failed. Waiting tasks become Canceled, and running ones
            // become Canceled with their job or meetup canceled and replaced by a stateless ended
            // copy. Only one mission is affected.
            if (taskType == "Job" && _jobsToIgnore.Contains(target)) {
                return;
            }

            foreach (MissionData mission in _data.activeMissions) {
                TaskData task = mission.tasks.FirstOrDefault(t => t.GetConfig().type == taskType && t.GetConfig().target == target);
                if (task == null) {
                    continue;
                }

                task.status = "Failed";

                mission.stage = "Failed";
                foreach (TaskData uselessTask in mission.tasks) {
                    if (uselessTask.status == "NotStarted" || uselessTask.status == "Delayed") {
                        uselessTask.status = "Canceled";
                    } else if (uselessTask.status == "InProgress") {
                        uselessTask.status = "Canceled";
                        if (uselessTask.job != null) {
                            string jobId = uselessTask.job.id;
                            jobStateModel.CancelJob(jobId, true);
                            uselessTask.job = jobStateModel.GetStatelessJobById(jobId, "JobEnded");
                        }
                        if (uselessTask.meetup != null) {
                            string meetupId = uselessTask.meetup.id;
                            meetupStateModel.CancelMeetup(meetupId, true);
                            uselessTask.meetup = meetupStateModel.GetStatelessMeetupById(meetupId, "Canceled");
                        }
                    }
                }

                Save();

                MissionHudUpdateData updateData = new MissionHudUpdateData();
                updateData.updatedMissions.Add(mission);
                missionHudUpdateSignal.Dispatch(updateData);

                break;
            }
        }

        public void UpdateJobFail(string jobId)
        {
            UpdateTaskFail("Job", jobId);
        }

        public void UpdateMeetupFail(string meetupId)
        {
            UpdateTaskFail("Meetup", meetupId);
        }

        public void UpdateOutfitPurchase(OutfitItemConfigData item, string shop)
        {
            // One purchase is sent as five events so each shopping task type can match: category,
            // a quantity tick, style points, shop, and the item's tags lowercased and split on
            // commas.
            UpdateMissionsAfterEvent("Shopping Category", item.itemProperty.categoryId);
            UpdateMissionsAfterEvent("Shopping Quantity");
            UpdateMissionsAfterEvent("Shopping Style", string.Empty, item.ratePoints);
            UpdateMissionsAfterEvent("Shopping Shop", shop);
            UpdateMissionsAfterEvent("Shopping Tag", string.Empty, 0, item.itemProperty.tags.ToLower().Split(','));
        }

        public void UpdateMakeupPurchase(MakeupItemConfigData item)
        {
            UpdateMissionsAfterEvent("Makeup Category", item.itemProperty.categoryId);
            // Tags are lowercased and split on commas before matching.
            UpdateMissionsAfterEvent("Makeup CategoryAndTag", item.itemProperty.categoryId, 0, item.itemProperty.tags.ToLower().Split(','));
        }

        public void UpdateSkill(string skill, int skillLevel)
        {
            UpdateMissionsAfterEvent("Skill", skill, skillLevel);
        }

        public void UpdateDressup()
        {
            UpdateMissionsAfterEvent("Dressup");
        }

        public void UpdateDressup(string skill, int skillLevel)
        {
            // This overload sends a Skill event with the given skill and level.
            UpdateMissionsAfterEvent("Skill", skill, skillLevel);
        }

        public void UpdateCreateParty()
        {
            UpdateMissionsAfterEvent("Create Party");
        }

        public void UpdateHostParty()
        {
            UpdateMissionsAfterEvent("Host Party");
        }

        public void UpdateTutorialStepMission(string missionId)
        {
            UpdateMissionsAfterEvent("Tutorial Step", missionId);
        }

        bool IsConversationAllowed(string conversationId)
        {
            // Decides whether a mission's start call may ring now. Conversations that belong to no
            // mission are allowed with an error log. The call is refused while a colliding
            // tutorial runs, while the player is in the calling scene or the caller's NPC is
            // present, or while the player is at a building or NPC of the mission's tasks. For
            // selectors, the task check also covers each next mission.
            MissionData mission = GetMissionWithCall(conversationId);
            if (mission == null) {
                Logger.LogError(_loggerModule, "IsConversationAllowed: No mission contains conversationId=" + conversationId + ". Allowing call, please verify GLD validity of this.");
                return true;
            }

            if (CollidesWithActiveTutorial(mission.id)) {
                return false;
            }
                
            string callFromScene = mission.GetConfig().callFromScene;
            string callNpc = mission.GetCallNpc();

            string currentScene = sceneManager.CurrentScene;
            // NPC ids come from every active NpcAvatarZone object found with Unity's
            // FindObjectsOfType, skipping empty ids.
            List<string> currentNpcs = UnityEngine.Object.FindObjectsOfType<NpcAvatarZone>().Where(npc => !string.IsNullOrEmpty(npc.NpcId)).Select(npc => npc.NpcId).ToList();

            if (currentScene == callFromScene) {
                return false;
            } else if (currentNpcs.Contains(callNpc)) {
                return false;
            }

            if (!CompareMissionJobsToCurrentNpcAndScene(false, mission.GetConfig(), conversationId, currentNpcs, currentScene)) {
                return false;
            }

            if (mission.GetConfig().type == "Selector") {
                foreach (NextMission nextMission in mission.GetConfig().nextMissions) {
                    MissionConfigData nextMissionConfig = missionConfigModel.GetConfig(nextMission.id, true);
                    if (nextMissionConfig == null) {
                        Logger.LogError(_loggerModule, "IsConversationAllowed: Found selector mission with next missionId that's not found in the config missionId=" + nextMission.id + ". Ignoring mission, please verify GLD validity of this.");
                        continue;
                    }

                    if (!CompareMissionJobsToCurrentNpcAndScene(true, nextMissionConfig, conversationId, currentNpcs, currentScene)) {
                        return false;
                    }
                }
            }

            return true;
        }

        bool CompareMissionJobsToCurrentNpcAndScene(bool isNext, MissionConfigData missionConfig, string conversationId, List<string> currentNpcs, string currentScene)
        {
            // Returns false as soon as one task of the config points at the current scene or a
            // present NPC. Jobs and meetups are checked by their building and NPC, and Create
            // Party tasks by their target scene.
            string theMission = !isNext ? "mission" : "selector's next mission";

            foreach (TaskConfigData taskConfig in missionConfig.tasks) {
                if (taskConfig.type == "Job") {
                    JobConfigData jobConfig = jobConfigModel.GetConfig(taskConfig.target, true);
                    if (jobConfig.buildingId == currentScene) {
                        return false;
                    }
                    if (currentNpcs.Contains(jobConfig.npcId)) {
                        return false;
                    }
                } else if (taskConfig.type == "Meetup") {
                    MeetupConfigData meetupConfig = meetupConfigModel.GetConfig(taskConfig.target, true);
                    if (meetupConfig.buildingId == currentScene) {
                        return false;
                    }
                    if (currentNpcs.Contains(meetupConfig.npcId)) {
                        return false;
                    }
                } else if (taskConfig.type == "Create Party") {
                    if (taskConfig.target == currentScene) {
                        return false;
                    }
                }
            }

            return true;
        }

        public bool IsMissionActive(string missionId)
        {
            return _data.activeMissions.FirstOrDefault(mission => mission.id == missionId) != null;
        }

        public bool IsMissionReadyForCollect(string missionId)
        {
            // True only for an active mission in Success stage.
            foreach (MissionData mission in _data.activeMissions) {
                if (mission.id == missionId && mission.stage == "Success") {
                    return true;
                }
            }

            return false;
        }

        bool AddTemplateMissionToActiveMissions()
        {
            // Builds a one-job mission from the pending template id and starts it on call. It
            // takes the template mission config and picks one of its job tasks, then sizes a local
            // job config by the player's level config. It creates an XP reward and fills the start
            // conversation text. It registers all of these as local configs, adds the mission,
            // clears the pending id, and announces the mission if the call is allowed.
            string templateId = _data.pendingTemplateMissionId;
            // Strips every leading LocalConfig_ prefix, so a reused template id maps back to its
            // base config; for example, "LocalConfig_LocalConfig_T1" becomes "T1".
            while (templateId.StartsWith("LocalConfig_")) {
                templateId = templateId.Substring("LocalConfig_".Length);
            }

            LevelConfigData levelData = levelConfigModel.GetLevelConfig(playerStateModel.GetState().level);
            float rewardXpFactor = float.Parse(generalParameterConfigModel.GetString("TemplateMissionRewardXpFactor", "1.0"), System.Globalization.CultureInfo.InvariantCulture);
            int jobExtention = generalParameterConfigModel.GetInt("TemplateJobExtention", 0);
            float templateJobExtentionPriceFactor = float.Parse(generalParameterConfigModel.GetString("TemplateJobExtentionPriceFactor", "1.0"), System.Globalization.CultureInfo.InvariantCulture);

            if (_data.missionTemplateData == null) {
                _data.missionTemplateData = new MissionTemplateData();
            }

            _data.missionTemplateData.templateMissionConfig = missionConfigModel.GetConfig(templateId, true);
            // The config returned by the model is renamed with the LocalConfig_ prefix and edited
            // in the steps below.
            _data.missionTemplateData.templateMissionConfig.id = "LocalConfig_" + _data.missionTemplateData.templateMissionConfig.id;

            TaskConfigData jobTaskConfig = null;
            if(!string.IsNullOrEmpty(_debugSelectTemplateJob)) {
                jobTaskConfig = missionConfigModel.GetTemplateTaskForJobId(_debugSelectTemplateJob);
            }

            if(jobTaskConfig == null) {
                //selecting a jobId
                List<TaskConfigData> taskOptions = new List<TaskConfigData>();
                foreach (TaskConfigData option in _data.missionTemplateData.templateMissionConfig.tasks) {
                    JobConfigData jobConfigOption = jobConfigModel.GetConfig(option.target, false);
                    if (jobConfigOption == null) {
                        continue;
                    }

                    if (playerStateModel.CanPlayerMatchRestrictions(jobConfigOption.restrictions)) {
                        taskOptions.Add(option);
                    }
                }

                // Picks one random job task whose job the player can take; the first call needs at
                // least one such job.
                jobTaskConfig = taskOptions.SelectRandom(1).First();
            }
            string jobId = jobTaskConfig.target;
            _data.missionTemplateData.templateJobConfig = jobConfigModel.GetConfig(jobId, true);
            _data.missionTemplateData.templateJobConfig.id = "LocalConfig_" + _data.missionTemplateData.templateJobConfig.id;
            _data.missionTemplateData.templateJobConfig.isLocal = true;
            // The generated job's restrictions and item restrictions are emptied.
            if (_data.missionTemplateData.templateJobConfig.restrictions != null) {
                _data.missionTemplateData.templateJobConfig.restrictions.Clear();
            }
            if (_data.missionTemplateData.templateJobConfig.itemRestrictions != null) {
                _data.missionTemplateData.templateJobConfig.itemRestrictions.Clear();
            }

            // The chosen task now targets the local job id and becomes the mission's only task.
            jobTaskConfig.target = _data.missionTemplateData.templateJobConfig.id;
            _data.missionTemplateData.templateMissionConfig.tasks.Clear();
            _data.missionTemplateData.templateMissionConfig.tasks.Add(jobTaskConfig);

            // Job size and timeout come from the config for the player's level.
            _data.missionTemplateData.templateJobConfig.progressSize = levelData.jobProgressBar;
            _data.missionTemplateData.templateJobConfig.timeout = levelData.jobTimeout;

            if (_data.missionTemplateData.templateJobConfig.timeout > 0) {
                _data.missionTemplateData.templateJobConfig.extention = jobExtention;

                // The extension price is the factor times the extension, rounded up; for example,
                // factor 1.5 and extension 3 give 4.5, so the price is 5. Jobs without a timeout
                // get neither extension nor price.
                float remainder = templateJobExtentionPriceFactor * jobExtention;
                _data.missionTemplateData.templateJobConfig.extentionPrice = (int)System.Math.Ceiling(remainder);
            } else {
                _data.missionTemplateData.templateJobConfig.extention = 0;
                _data.missionTemplateData.templateJobConfig.extentionPrice = 0;
            }


            RewardItemData reward = new RewardItemData();
            reward.type = "XP";
            // XP reward is the job's progress size times the XP factor, rounded up; for example,
            // size 7 and factor 1.2 give 8.4, so the reward is 9, with chance 100.
            reward.value = (int)System.Math.Ceiling((double)(_data.missionTemplateData.templateJobConfig.progressSize * rewardXpFactor));
            reward.chance = 100;
            _data.missionTemplateData.templateMissionReward = new RewardConfigData();
            _data.missionTemplateData.templateMissionReward.id = "LocalConfig_TemplateMisisonReward";
            _data.missionTemplateData.templateMissionReward.rewardItems.Add(reward);
            _data.missionTemplateData.templateMissionReward.isLocal = true;

            _data.missionTemplateData.templateMissionConfig.rewardId = _data.missionTemplateData.templateMissionReward.id;

            // The template title's {JobName} placeholder becomes the chosen job's name.
            _data.missionTemplateData.templateMissionConfig.title = _data.missionTemplateData.templateMissionConfig.title.Replace("{JobName}", _data.missionTemplateData.templateJobConfig.name);

            _data.missionTemplateData.templateMissionConfig.isLocal = true;

            // The template's start conversation gets a fixed local id, and its lines get
            // placeholders filled in.
            _data.missionTemplateData.templateStartConv = conversationConfigModel.GetConfig(_data.missionTemplateData.templateMissionConfig.startConvId, true);
            _data.missionTemplateData.templateStartConv.id = "LocalConfig_TemplateMissionStartConv";
            _data.missionTemplateData.templateMissionConfig.startConvId = _data.missionTemplateData.templateStartConv.id;
            ParseTemplateConversation(_data.missionTemplateData.templateStartConv);

            _data.missionTemplateData.templateStartConv.isLocal = true;
            // No end conversation is generated for template missions.
            _data.missionTemplateData.templateEndConv = null;

            // Registers the configs before SetMissionContent, which looks up the start
            // conversation by id.
            SaveLocalConfigsOfTemplateData();

            MissionData mission = new MissionData();
            mission.id = _data.missionTemplateData.templateMissionConfig.id;
            mission.stage = "OnCall";
            mission.SetConfig(_data.missionTemplateData.templateMissionConfig);
            mission.timeout = "2015-01-01T00:00:00Z";

            _data.activeMissions.Add(mission);

            SetMissionContent(mission);

            // Cleared only after the mission is in the list, so the next trigger doesn't start the
            // template again.
            _data.pendingTemplateMissionId = string.Empty;

            if (IsConversationAllowed(_data.missionTemplateData.templateMissionConfig.startConvId)) {
                missionNotificationSignal.Dispatch(mission);
            }

            return Save();
        }

        bool SaveLocalConfigsOfTemplateData()
        {
            // Registers the stored template configs with their config models; ValidateInit also
            // calls it so a saved template mission resolves after reload. It returns false and
            // does nothing when no template data exists or a required id is empty. An empty job
            // task target is set to the local job id.
            if (_data.missionTemplateData == null || !_data.missionTemplateData.HasLegalIds()) {
                return false;
            }

            _data.missionTemplateData.templateMissionReward.isLocal = true;
            _data.missionTemplateData.templateJobConfig.isLocal = true;
            _data.missionTemplateData.templateMissionConfig.isLocal = true;
            _data.missionTemplateData.templateStartConv.isLocal = true;

            TaskConfigData jobTask = _data.missionTemplateData.templateMissionConfig.tasks.First();
            if (jobTask != null && string.IsNullOrEmpty(jobTask.target)) {
                jobTask.target = _data.missionTemplateData.templateJobConfig.id;
            }

            rewardConfigModel.UpdateLocalConfig(_data.missionTemplateData.templateMissionReward);
            jobConfigModel.UpdateLocalConfig(_data.missionTemplateData.templateJobConfig);
            missionConfigModel.UpdateLocalConfig(_data.missionTemplateData.templateMissionConfig);
            conversationConfigModel.UpdateLocalConfig(_data.missionTemplateData.templateStartConv);

            return true;
        }

        bool ParseTemplateConversation(ConversationConfigData conv)
        {
            // Fills {JobTitle}, {LocationName} and {PlayerName} in every line; the location is the
            // name of the job's building scene.
            string locationName = sceneConfigModel.GetConfig(_data.missionTemplateData.templateJobConfig.buildingId, true).name;
            string name = playerStateModel.GetState().name;

            foreach (ConversationItemData line in conv.lines) {
                line.text = line.text.Replace("{JobTitle}", _data.missionTemplateData.templateJobConfig.name);
                line.text = line.text.Replace("{LocationName}", locationName);
                line.text = line.text.Replace("{PlayerName}", name);
            }

            return true;
        }

        public bool IsTemplateMissionInProgress()
        {
            // True while a Template mission or the template selector is active.
            if (_data.activeMissions.Count(mission => mission.IsTemplate() || mission.id == _templateJobMissionSelector) > 0) {
                return true;
            }

            return false;
        }

        public void DebugSelectTemplateJob(string jobText)
        {
            // Empty text clears the debug job, and an unknown job id clears it too.
            if (string.IsNullOrEmpty(jobText)) {
                _debugSelectTemplateJob = string.Empty;
            } else {
                JobConfigData job = jobConfigModel.GetConfig(jobText, true);
                _debugSelectTemplateJob = job != null ? job.id : string.Empty;
            }
        }


        public int CalculateDelaySkipCost(string timeout)
        {
            // Cost is ceil(A × minutes^B), where minutes is the remaining time rounded up to whole
            // minutes. With the defaults A = 1 and B = 0.5, 10 min 30 s left gives 11 minutes, √11
            // ≈ 3.32, cost 4; no time left gives 0.
            TimeSpan remainingDelay = serverTime.TimeLeft(timeout);

            float remainingDelayMinutes = (float)System.Math.Ceiling(((float)remainingDelay.TotalSeconds / 60f));
            int cost = (int)System.Math.Ceiling(_skipTaskDelayParamA * System.Math.Pow(remainingDelayMinutes, _skipTaskDelayParamB));

            return cost;
        }

        public bool DebugResetMissions()
        {
            // Clears the missions, the queue and the template state, then saves. Used push ids are
            // kept. The template data object must exist, since its fields are set to null.
            _data.activeMissions.Clear();
            _data.pendingMissionIds.Clear();
            _data.pendingTemplateMissionId = string.Empty;
            _data.templateJobMissionUnlockTime = serverTime.ToServerString(serverTime.GetLocalTime().AddMinutes(-1));
            _templateJobMissionsActive = false;

            _data.missionTemplateData.templateMissionConfig = null;
            _data.missionTemplateData.templateJobConfig = null;
            _data.missionTemplateData.templateStartConv = null;
            _data.missionTemplateData.templateEndConv = null;
            _data.missionTemplateData.templateMissionReward = null;

            return Save();
        }

        public TaskData GetNearestAvailableTask()
        {
            // Finds the Delayed, non-reward task whose availability time is soonest and still
            // ahead. The start value is a far-future sentinel, so null means no such task.
            DateTime nearestTimeout = new DateTime(2100, 1, 1);
            TaskData nearestTask = null;
            foreach (MissionData mission in _data.activeMissions) {
                foreach (TaskData task in mission.tasks) {
                    if (!task.IsRewardDelay() && task.IsDelayed() && !serverTime.IsTimeUp(task.availabilityTimeout)) {
                        DateTime thisTaskTimeout = ServerTimeService.ToLocal(task.availabilityTimeout);
                        if (thisTaskTimeout.Subtract(nearestTimeout).TotalSeconds < 0) {
                            nearestTimeout = thisTaskTimeout;
                            nearestTask = task;
                        }
                    }
                }
            }

            return nearestTask;
        }

        public TaskData GetNearestAvailableReward()
        {
            // The same search, restricted to reward delay tasks.
            DateTime nearestTimeout = new DateTime(2100, 1, 1);
            TaskData nearestReward = null;
            foreach (MissionData mission in _data.activeMissions) {
                foreach (TaskData task in mission.tasks) {
                    if (task.IsRewardDelay() && task.IsDelayed() && !serverTime.IsTimeUp(task.availabilityTimeout)) {
                        DateTime thisRewardTimeout = ServerTimeService.ToLocal(task.availabilityTimeout);
                        if (thisRewardTimeout.Subtract(nearestTimeout).TotalSeconds < 0) {
                            nearestTimeout = thisRewardTimeout;
                            nearestReward = task;
                        }
                    }
                }
            }

            return nearestReward;
        }


        public TaskData GetNearestTaskTimeout(bool skipTasksWithEmptyNotificationText = false)
        {
            // Soonest future GetTaskTimeout among tasks on a timer whose availability time hasn't
            // passed, optionally skipping tasks without notification text; timeouts already passed
            // are skipped.
            DateTime nearestTimeout = new DateTime(2100, 1, 1);
            TaskData nearestTask = null;
            foreach (MissionData mission in _data.activeMissions) {
                foreach (TaskData task in mission.tasks) {
                    if (skipTasksWithEmptyNotificationText && string.IsNullOrEmpty(task.GetTaskTimeoutNotificationTextKey())) {
                        continue;
                    }
                    if (task.IsOnTimer() && !serverTime.IsTimeUp(task.availabilityTimeout)) {
                        DateTime thisTaskTimeout = ServerTimeService.ToLocal("2015-01-01T00:00:00Z");
                        thisTaskTimeout = ServerTimeService.ToLocal(task.GetTaskTimeout());
                        if (serverTime.IsTimeUp(thisTaskTimeout)) {
                            continue;
                        }
                        if (thisTaskTimeout.Subtract(nearestTimeout).TotalSeconds < 0) {
                            nearestTimeout = thisTaskTimeout;
                            nearestTask = task;
                        }
                    }
                }
            }

            return nearestTask;
        }

        public List<TaskData> GetActiveTasksForScene(string sceneId)
        {
            // Collects tasks from all missions whose active job or meetup is in this scene.
            List<TaskData> returnValue = new List<TaskData>();
            foreach (MissionData mission in _data.activeMissions) {
                foreach (TaskData task in mission.tasks) {
                    if (task.GetActiveJobAndMeetupScene() == sceneId) {
                        returnValue.Add(task);
                    }
                }
            }

            return returnValue;
        }

        public void OpenTaskInScene(TaskData task)
        {
            // Enters the job or meetup the task targets; other task types do nothing.
            TaskConfigData taskConfig = task.GetConfig();
            if (taskConfig.type == "Job") {
                jobStateModel.EnterJob(taskConfig.target);
            }

            if (taskConfig.type == "Meetup") {
                meetupStateModel.EnterMeetup(taskConfig.target);
            }
        }

        public string GetOpenTaskType(string sceneId)
        {
            // When the scene has mission tasks, reports the kind of activity that is open: a
            // current job wins over a current meetup, and the result is empty otherwise.
            if(GetActiveTasksForScene(sceneId).IsNullOrEmpty()) {
                return string.Empty;
            }
            if(jobStateModel.currentJob != null) {
                return "Job";
            } 
            if(meetupStateModel.currentMeetup != null) {
                return "Meetup";
            }
            return string.Empty;
        }

        public void LeaveTask()
        {
            // Leaves the open job, or the open meetup when no job is open.
            if (jobStateModel.currentJob != null) {
                jobStateModel.LeaveJob();
            } else if (meetupStateModel.currentMeetup != null) {
                meetupStateModel.LeaveMeetup();
            }
        }

        public void LeaveTaskOfScene(string scene)
        {
            if (jobStateModel.currentJob != null) {
                jobStateModel.LeaveJobOfScene(scene);
            } else if (meetupStateModel.currentMeetup != null) {
                meetupStateModel.LeaveMeetupOfScene(scene);
            }
        }

        public string FindMissionIdForActiveTask(string type)
        {
            // Id of the first mission with an in-progress task of the given type, or empty.
            foreach (MissionData mission in _data.activeMissions) {
                foreach (TaskData task in mission.tasks) {
                    if (task.IsInProgress() && task.GetConfig().type == type) {
                        return mission.id;
                    }
                }
            }

            return string.Empty;
        }

        public void DebugCancelTutorialMissions()
        {
            // Removes every active mission that has any Tutorial Step task; queued ids are left
            // alone.
            List<MissionData> tutorialMissions = new List<MissionData>();

            foreach (MissionData mission in _data.activeMissions) {
                if (mission.tasks.Count(task => task.GetConfig().type == "Tutorial Step") > 0) {
                    tutorialMissions.Add(mission);
                }
            }

            foreach (MissionData mission in tutorialMissions) {
                _data.activeMissions.Remove(mission);
            }

            Save();
        }

        public bool IsJobInMissionInProgress(string missionId)
        {
            // True when the mission has a Job task InProgress; unknown missions give false. The
            // Delayed check below works the same way.
            MissionData mission = _data.activeMissions.FirstOrDefault(m => m.id == missionId);
            if (mission == null) {
                return false;
            }
            return mission.tasks.FirstOrDefault(t => t.GetConfig().type == "Job" && t.status == "InProgress") != null;
        }

        public bool IsJobInMissionDelayed(string missionId)
        {
            MissionData mission = _data.activeMissions.FirstOrDefault(m => m.id == missionId);
            if (mission == null) {
                return false;
            }
            return mission.tasks.FirstOrDefault(t => t.GetConfig().type == "Job" && t.status == "Delayed") != null;
        }

        public int GetTaskTimeoutTotalMinutes(TaskData taskData)
        {
            // Total minutes from the job or meetup config; other task types give 0.
            if (taskData.GetConfig().type == "Job") {
                return jobConfigModel.GetConfig(taskData.GetConfig().target, true).timeout;
            } else if (taskData.GetConfig().type == "Meetup") {
                return meetupStateModel.meetupConfigModel.GetConfig(taskData.GetConfig().target, true).timeout;
            }
            return 0;
        }
    }
}
