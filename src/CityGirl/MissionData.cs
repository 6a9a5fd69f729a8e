/*
 * Holds one mission's runtime state next to the config it was built from, and answers questions
 * about its task steps. The state is an id, a stage string, a timeout, the task instances, and
 * extra task configs added at runtime. Each task's config supplies its step. The current step is
 * the lowest step that still has an unfinished task, and the active-task lists, the step-complete
 * check and event updates all work from it. The config and both NPC ids are reached only through
 * setters, so the state model's SetMissionContent must run before any method that dereferences the
 * config. MissionTemplateData groups the generated configs of a template mission, and MissionStage
 * names the stage strings.
 */
namespace TabTale.CityGirl
{   
    using System;
	using System.Collections.Generic;
    using System.Linq;
    
    /// <summary>
    /// String constants for the mission stages that MissionData.stage holds; the state model
    /// compares stages against the same literals written out.
    /// </summary>
    public class MissionStage
    {
        public const string OnCall = "OnCall";
        public const string Active = "Active";
        public const string Success = "Success";
        public const string Failed = "Failed";
    }

    /// <summary>
    /// Bundles the generated configs of one template mission: mission, job, reward, start and end
    /// conversation. The state model fills it when it builds a template mission and re-registers
    /// these configs with the config models during init.
    /// </summary>
    public class MissionTemplateData
    {
        public MissionConfigData templateMissionConfig;
        public JobConfigData templateJobConfig;
        public RewardConfigData templateMissionReward;
        public ConversationConfigData templateStartConv;
        public ConversationConfigData templateEndConv;
       
        /// <summary>
        /// A template part that is missing or has an empty id fails. templateEndConv is not checked.
        /// </summary>
        public bool HasLegalIds()
        {
            if (templateMissionConfig == null || templateMissionConfig.id.IsNullOrEmpty())
                return false;

            if (templateJobConfig == null || templateJobConfig.id.IsNullOrEmpty())
                return false;

            if (templateMissionReward == null || templateMissionReward.id.IsNullOrEmpty())
                return false;

            if (templateStartConv == null || templateStartConv.id.IsNullOrEmpty())
                return false;

            return true;
        }
    }

    [Serializable]
    public class MissionData
    {
        public string id = string.Empty;
        /// <summary>
        /// New missions start OnCall, waiting for their start conversation before any task runs.
        /// </summary>
        public string stage = MissionStage.OnCall;
        public string timeout = ConstStrings.ServerTimestamp.EPOCH;

        /// <summary>
        /// Id of the NPC who places the start call; SetMissionContent sets it from the start
        /// conversation's NPC, and GetCallNpcThumbPath builds an icon path from it.
        /// </summary>
        private string callNpc = string.Empty;
        private string missionNpc = string.Empty;

        public List<TaskData> tasks = new List<TaskData>();
        /// <summary>
        /// Task configs created at runtime, such as reward delay and skill tasks. SetMissionContent
        /// merges them with the config's own tasks, so they must stay with the mission for its
        /// extra tasks to be rebuilt.
        /// </summary>
        public List<TaskConfigData> additionalTasks = new List<TaskConfigData>();

        /// <summary>
        /// Clone hands this same reference to the copy, so both missions share one config object.
        /// </summary>
        MissionConfigData config;

        public void SetConfig(MissionConfigData conf)
        {
            config = conf;
        }

        public MissionConfigData GetConfig()
        {
            return config;
        }

        public void SetCallNpc(string npc) 
        {
            callNpc = npc;
        }

        public string GetCallNpc()
        {
            return callNpc;
        }

        public void SetMissionNpc(string npc)
        {
            missionNpc = npc;
        }

        public string GetMissionNpc()
        {
            return missionNpc;
        }

        public string ToLogString()
        {
			// Each task is rendered by its own ToLogString and followed by a newline; a null task
			// list prints "no tasks" instead.
			return "{ MissionData [Id=\"" + id + "\"]  stage=" + stage + " timeout=" + timeout + "\nTask=["+ (tasks != null ? tasks.Aggregate(string.Empty, (string text, TaskData next) => { return text + next.ToLogString() + "\n"; }) : "no tasks") + "] }";
        }
            
        /// <summary>
        /// Builds new lists from each task's and each additional config's Clone() result, so adding
        /// or removing items in the copy's lists leaves this mission's lists alone; the config
        /// reference and both NPC ids carry over as they are.
        /// </summary>
        public MissionData Clone()
        {
            var clone = new MissionData();
            clone.id = id;
            clone.stage = stage;
            clone.timeout = timeout;

            if (tasks != null)
                clone.tasks = tasks.Select(item => item.Clone()).ToList();

            if (additionalTasks != null)
                clone.additionalTasks = additionalTasks.Select(item => item.Clone()).ToList();

            clone.SetConfig(config);
            clone.callNpc = callNpc;
            clone.missionNpc = missionNpc;

            return clone;
        }

        public bool IsOnCall()
        {
            // Failed missions count as on call as well as OnCall ones, so HasMissionsOnCall in the
            // state model includes them.
            return stage == MissionStage.OnCall || stage == MissionStage.Failed;
        }

        public bool HasConversation(string conversationId)
        {
            // False while no config is set; otherwise a plain string comparison with the config's
            // start conversation id.
            return config != null && config.startConvId == conversationId;
        }

        public string GetActiveConversationId()
        {
            // Only an OnCall mission has an active conversation, and any other stage returns
            // empty. SetMissionContent relies on this to keep the default call NPC once the
            // mission has moved on.
            return stage == MissionStage.OnCall ? config.startConvId : string.Empty;
        }

        /// <summary>
        /// Picks the countdown to show. The first Job task decides alone if one exists: it returns
        /// its job timeout while the task is in progress and the job is on a timer, and empty
        /// otherwise. Failing that, the first Meetup task decides in the same way, using its meetup
        /// timeout when the meetup config timeout is positive. Only a mission with neither task
        /// type falls back to its own timeout, and only when the config timeout is positive. For
        /// example, a mission with a finished job task and a running meetup returns empty, because
        /// the job task ends the search.
        /// </summary>
        public string GetTimeout()
        {   
            //first try - mission job
            var task = tasks.FirstOrDefault(t => t.GetConfig().type == ConstStrings.TaskTypes.Job);
            if(task != null) {
                if (task.status == ConstStrings.TaskStates.InProgress && task.job.IsOnTimer())
                {
                    return task.job.timeout;
                }
                else
                    return String.Empty;
            }

            //second try - mission meetup
            var task2 = tasks.FirstOrDefault(t => t.GetConfig().type == ConstStrings.TaskTypes.Meetup);
            if(task2 != null) {
                if (task2.status == ConstStrings.TaskStates.InProgress && task2.meetup.GetConfig().timeout > 0)
                {
                    return task2.meetup.timeout;
                }
                else
                    return String.Empty;
            }

            //third try - just mission
			if (config.timeout > 0)
            {
                return (timeout);
            }
        
            return String.Empty;
        }


        public string GetNpcThumbPath()
        {
            // An empty config icon falls back to "BFF"; for example npcIcon "Chef" gives
            // "NPCsIcons/Chef_thumb".
            var icon = config.npcIcon.IsNullOrEmpty() ? "BFF" : config.npcIcon;
            return "NPCsIcons/" + icon + "_thumb";
        }

        public string GetCallNpcThumbPath()
        {
            // No fallback here: an empty call NPC gives "NPCsIcons/_thumb".
            var icon = GetCallNpc();
            return "NPCsIcons/" + icon + "_thumb";
        }

        public UnityEngine.Sprite CreateNpcThumb()
        {
            // Loads the sprite through the application's asset manager from the path built above;
            // the call version below works the same way with the call NPC path.
            return GameApplication.Instance.AssetManager.GetResource<UnityEngine.Sprite>(GetNpcThumbPath());
        }

        public UnityEngine.Sprite CreateCallNpcThumb()
        {
            return GameApplication.Instance.AssetManager.GetResource<UnityEngine.Sprite>(GetCallNpcThumbPath());
        }

        public bool IsStandard()
        {
            return config.type == ConstStrings.MissionType.Standard;
        }

        public bool IsSelector()
        {
            return config.type == ConstStrings.MissionType.Selector;
        }

        public bool IsTemplate()
        {
            return config.type == ConstStrings.MissionType.Template;
        }

        public string GetMissionType()
        {
            return config.type;
        }
        public int GetNumOfSteps()
        {
            // Counts distinct step numbers, not tasks; tasks at steps 1, 1 and 2 give 2.
            return tasks.SelectDistinct(task => task.GetConfig().step).Count();
        }

        public int GetMinStep()
        {
            // LINQ Min and Max throw on an empty sequence, so this and GetMaxStep need at least
            // one task.
            return tasks.Min(task => task.GetConfig().step);
        }

        public int GetMaxStep()
        {
            return tasks.Max(task => task.GetConfig().step);
        }

        public int GetMaxStepWithoutCanceled()
        {
            // Canceled tasks are ignored so that a canceled later step doesn't count as reached;
            // if every task is canceled, the plain maximum is used. For example, steps 1 (done), 2
            // (done) and 3 (canceled) give 2.
            var nonCanceled = tasks.Where(task => task.status != ConstStrings.TaskStates.Cancled).ToList();
            if (nonCanceled.Count() > 0)
            {
                return nonCanceled.Max(task => task.GetConfig().step);
            }
            else
            {
                return tasks.Max(task => task.GetConfig().step);
            }
        }

        public int GetCurrentStep()
        {
            // The current step is the lowest step with an incomplete task, and the highest
            // non-canceled step once all tasks are complete. For example, a complete step-1 task
            // and an incomplete step-2 task give 2.
            var unfinishedTasks = tasks.Where(task => !task.IsComplete());

            if (unfinishedTasks.Count() == 0)
                return GetMaxStepWithoutCanceled();

            return unfinishedTasks.Min(task => task.GetConfig().step);
        }

        /*  
         *  CSDEV-7533
         *  there is a bug with showing jobs that are not actual for the current step, but
         *  this method sets the GetCurrentStep before even the tasks are shown
         */
        public int GetCurrentStepBeforeSetContent(MissionConfigData config)
        {
            // Works from the passed config's task list instead of each task's own config, matching
            // task instances to config entries by index, so it gives an answer before
            // SetMissionContent has attached configs. A config with no tasks gives step 1.
            if (config.tasks.Count() == 0) return 1;

            // Indexes of this mission's incomplete tasks; when none are left, the answer is the
            // config's highest step.
            var unfinishedTasks = tasks.Where(task => !task.IsComplete()).Select(task => task.index);
            if (unfinishedTasks.Count() == 0)
            {
                return config.tasks.Max(t => t.step);
            }

            // If no incomplete index appears in the config, step 1 is returned; otherwise the
            // lowest step among the matching entries. For example, incomplete indexes 3 and 5 at
            // config steps 2 and 3 give 2.
            var usedTasks = config.tasks.Where(t => unfinishedTasks.Contains(t.index));
            if (usedTasks.Count() == 0) return 1;
            return usedTasks.Min(tc => tc.step);
            
        }

        public List<TaskData> GetActiveTasks()
        {
            var currentStep = GetCurrentStep();
            // Keeps every task up to the current step, completed ones included, and drops only
            // those marked Invalid, which SetMissionContent uses when no job or meetup can be
            // found.
            return tasks.Where(task => task.status != ConstStrings.TaskStates.Invalid && task.IsOfStepOrBelow(currentStep)).ToList();

        }

        public List<TaskData> GetCurrentStepTasks()
        {
            var currentStep = GetCurrentStep();

            // Only tasks exactly at the current step, whatever their status.
            return tasks.Where(task => task.IsOfStep(currentStep)).ToList();
        }

        public bool IsCurrentStepComplete()
        {
            var currentStep = GetCurrentStep();

            // Because GetCurrentStep picks the lowest step that has an incomplete task, this is
            // true only when no task at all is incomplete.
            return tasks.Count(task => task.IsOfStep(currentStep) && !task.IsComplete()) == 0;
        }

        public List<TaskData> UpdateAfterEvent(string taskType, string target, int value = 0, string[] tags = null)
        {
            // Events reach only tasks at the current step, so tasks at later steps ignore them
            // until the earlier steps finish.
            int currentStep = GetCurrentStep();
            string tempTarget = target;

            List<TaskData> updatedTasks = new List<TaskData>();

            // For tutorial steps the target is rewritten. A target equal to this mission's id
            // becomes the tutorial success constant, and any other target becomes empty, so the
            // tasks see only whether the event named this mission.
            if (taskType == ConstStrings.TaskTypes.TutorialStep)
            {
                // a misconfigured mission might have one of it's tutorial steps be identified to the mission id itself. we have to accomodate that
                tempTarget = target == this.id ? ConstStrings.TutorialMissionStep.Success : string.Empty;
            }

            foreach (var task in tasks.Where(t => t.IsOfStep(currentStep)))
            {
                // Each task decides for itself whether the event advanced it. Only tasks returning
                // true are collected, and the state model dispatches their success signals.
                if (task.UpdateAfterEvent(taskType, tempTarget, value, tags))
                {
                    updatedTasks.Add(task);
                }
            }

            return updatedTasks;
        }
        
    }
}
