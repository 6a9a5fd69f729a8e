/*
 * Keeps the player's persisted job state: the list of active jobs, each job's action buttons,
 * progress, stage and timer, plus career points. ValidateInit runs on load to move older
 * single-job fields into activeJobs, backfill start levels and reconcile each job's saved actions
 * with its current config. Callers pick a job with EnterJob or EnterJobForScene, which set the
 * shared currentJob field; StartJob, ClickAction, SetStage, ExtendTimer and EndJob then act on
 * that job, so one of the enter methods must succeed first. Most changes are persisted through
 * Save and announced through the injected signals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale;
using UnityEngine;




namespace TabTale.CityGirl
{
	public class JobStateModel : StateModel<JobStateData>
	{					
		//***************************** services & signals:
		[Inject] public JobConfigModel jobConfigModel	{ set; get; }
		[Inject] public GeneralParameterConfigModel generalParameterConfigModel	{ set; get; }
		[Inject] public OutfitItemConfigModel outfitConfigModel	{ set; get; }	
		[Inject] public LevelConfigModel levelConfigModel { set; get; }
		[Inject] public PlayerStateModel playerStateModel { set; get; }
		[Inject] public ServerTimeService serverTime { set; get; }
		/// <summary>
		/// Signals dispatched by this model so other parts of the game can react to job events;
		/// each is dispatched only after the matching state change has been made.
		/// </summary>
		[Inject] public JobStartedSignal jobStartedSignal { set; get; }
		[Inject] public ExtendJobResponseSignal jobExtendTimerResponseSignal { set; get; }
		[Inject] public OpenStyleMeterSignal openStyleMeterSignal { set; get; }
		[Inject] public JobEndSignal jobEndSignal { set; get; }
		[Inject] public JobLeftSignal jobLeftSignal { set; get; }
		[Inject] public TriggerMissionSignal triggerMissionSignal { set; get; }
		[Inject] public JobActionSignal jobActionSignal { set; get; }
		[Inject] public SkillConfigModel skillConfigModel { set; get; }
		//*********************************
			
		public JobData currentJob;


		/// <summary>
		/// Replaces any existing career list with the four fixed careers, each built with 1 as its
		/// second argument; ValidateInit calls it only when the list is null or empty.
		/// </summary>
		private void InitCareers()
		{
			_data.careers = new List<CareerData>();

			_data.careers.Add(new CareerData("Film", 1));
			_data.careers.Add(new CareerData("Fashion", 1));
			_data.careers.Add(new CareerData("Music", 1));
			_data.careers.Add(new CareerData("Media", 1));
		}


		/// <summary>
		/// hack to support not yet shipped older state data structures...
		/// </summary>
		protected override bool ValidateInit()
		{
			// Guards against no saved data at all, so the migration and reconciliation steps below
			// can assume _data and activeJobs exist.
			if (_data == null)
			{
				_data = new JobStateData();
			}
			if (_data.activeJobs == null)
			{
				_data.activeJobs = new List<JobData>();
			}
			// Older saves kept a single job in the currentJob* fields. If that id is set but no
			// active job has it, a JobData is built from those fields, given the placeholder
			// timeout and the current player level, and the old fields are cleared so the
			// migration does not run again.
			if (!_data.currentJobId.IsNullOrEmpty() && _data.activeJobs.Count(job => job.id == _data.currentJobId) == 0)
			{
				// migrate to multiple jobs
				var migratedJob = new JobData();
				migratedJob.id = _data.currentJobId;
				migratedJob.progress = _data.currentJobProgress;
				migratedJob.stage = _data.currentJobStage;

				migratedJob.timeout = "2015-01-01T00:00:00Z";
				migratedJob.extended = false;
				migratedJob.currentActions = _data.currentActions.Select(item => item.Clone()).ToList();
				migratedJob.startedAtLevel = playerStateModel.GetState().level;

				_data.activeJobs.Add(migratedJob);
				_data.currentJobId = string.Empty;
				_data.currentJobProgress = 0;
				_data.currentJobStage = string.Empty;
				_data.currentActions.Clear();
				_data.currentActions = null;
				Save();
			}
			// Jobs saved without a start level get the current level's index, because NumOfStars,
			// ClickAction and the reward methods look up the level config by startedAtLevel.
			if (_data.activeJobs.Count(job => job.startedAtLevel == 0) > 0)
			{
				var currentLevel = levelConfigModel.GetLevelConfig(playerStateModel.GetState().level);
				foreach (var job in _data.activeJobs)
				{
					if (job.startedAtLevel == 0)
					{
						job.startedAtLevel = currentLevel.index;
					}
				}
				Save(); 
			}

			// verify actions are ok after new config is loaded.
			bool serializationNeeded = false;
			// Brings each saved job in line with the loaded config. A job with no config is
			// skipped here and is removed later by VerifyConfigs.
			foreach (var job in _data.activeJobs)
			{
				JobConfigData jobConfig = jobConfigModel.GetConfig(job.id, false);
				job.SetConfig(jobConfig);
				if (jobConfig == null)
				{
					continue;
				}
				
				// first, remove saved actions that don't exist in new config.
				List<ActionButtonStateData> notInConfigActions = new List<ActionButtonStateData>();
				foreach (var activeAction in job.currentActions)
				{
					var actionConfig = jobConfig.actions.FirstOrDefault(action => action.id == activeAction.id);
					if (actionConfig != null)
					{
						activeAction.SetConfig(actionConfig);
					}
					else
					{
						notInConfigActions.Add(activeAction);
					}
				}
				foreach (var notInConfigAction in notInConfigActions)
				{
					job.currentActions.Remove(notInConfigAction);
					serializationNeeded = true;
				}

				// next, add new config actions to saved actions
				foreach (var actionConfig in jobConfig.actions)
				{
					var activeAction = job.currentActions.FirstOrDefault(ca => ca.id == actionConfig.id);
					if (activeAction != null)
					{
						continue;
					}
					var state = new ActionButtonStateData(actionConfig);
					job.currentActions.Add(state);
					serializationNeeded = true;
				}

				// After removals the job may have fewer active actions than actionsInView, so this
				// tops them up before requirement texts are rebuilt.
				RecoverFromMissingActions(job);

				PrepareJobRequirementTexts(job);
			}

			if (_data.careers.IsNullOrEmpty())
			{
				InitCareers();
				serializationNeeded = true;
			}

			// Only serialize at end, to minimize any chance for corrupted state
			if (serializationNeeded)
			{
				Save();
			}

			return true;
		}

		/// <summary>
		/// Adds points to the career whose id matches exactly; an unknown id is logged and nothing
		/// is saved. Returns the result of Save.
		/// </summary>
		public bool GiveCareerPoints(string careerId, int points)
		{
			var career = _data.careers.FirstOrDefault(c => c.id == careerId);
			if (career == null)
			{
				Logger.LogError (_loggerModule, "no career found for id: " + careerId);
				return false;
			}
			career.points += points;
			return Save();
		}




		/// <summary>
		/// Looks at the stored list of active jobs, whereas HasJob looks only at whether a job has
		/// been entered.
		/// </summary>
		public bool HasNoJobs()
		{
			return (_data.activeJobs.Count == 0); 
		}




		public bool HasJob()
		{
			return currentJob != null; 
		}




		/// <summary>
		/// True only when a job is entered and its config has a non-zero timeout; VerifyConfigs
		/// runs first so a job with a missing config is attached or dropped before the check.
		/// </summary>
		public bool HasTimeout()
		{
			VerifyConfigs();
			return currentJob != null && currentJob.GetConfig() != null && currentJob.GetConfig().timeout != 0;
		}




		/// <summary>
		/// Attaches configs to jobs that lack one and removes jobs whose id has no config, saving
		/// only if something was removed. Methods that read GetConfig().buildingId call this first
		/// so every remaining job has a config.
		/// </summary>
		private void VerifyConfigs()
		{
			List<JobData> invalidJobs = new List<JobData>();
			foreach (var job in _data.activeJobs)
			{
				if (job.GetConfig() != null)
				{
					continue;
				}
				var jobConfig = jobConfigModel.GetConfig(job.id, false);
				if (jobConfig == null)
				{
					invalidJobs.Add(job);
					continue;
				}
				job.SetConfig(jobConfig);
			}
			foreach (var invalidJob in invalidJobs)
			{
				Logger.LogError(_loggerModule, "ValidateInit: Job config can't be found for id=" + invalidJob.id + ". Removing from active jobs");
				_data.activeJobs.Remove(invalidJob);
			}
			if (invalidJobs.Count() > 0)
			{
				Save();
			}
		}




		/// <summary>
		/// Counts jobs whose config buildingId equals the scene name exactly.
		/// </summary>
		public int CountJobsForScene(string scene)
		{
			VerifyConfigs();
			
			return _data.activeJobs.Count(job => job.GetConfig().buildingId == scene);
		}




		public List<JobData> GetJobsForScene(string scene)
		{
			VerifyConfigs();

			return _data.activeJobs.Where(job => job.GetConfig().buildingId == scene).ToList();
		}




		/// <summary>
		/// Sets currentJob to the first active job with this id. On failure currentJob becomes
		/// null, so a previously entered job is left as well.
		/// </summary>
		public bool EnterJob(string jobId)
		{
			currentJob = _data.activeJobs.FirstOrDefault(j => j.id == jobId);
			if (currentJob == null)
			{
				Logger.LogError(_loggerModule, "EnterJob: Called with illegal jobId=" + jobId);
				currentJob = null;
				return false;
			}
			return true;
		}




		/// <summary>
		/// Enters the first active job, in list order, whose config building matches the scene; on
		/// failure currentJob is left null.
		/// </summary>
		public bool EnterJobForScene(string sceneId)
		{
			VerifyConfigs();

			currentJob = _data.activeJobs.FirstOrDefault(job => job.GetConfig().buildingId == sceneId);
			if (currentJob == null)
			{
				Logger.LogError(_loggerModule, "EnterJob: Called with illegal sceneId=" + sceneId);
				currentJob = null;
				return false;
			}
			return true;
		}




		/// <summary>
		/// The signal carries the job before currentJob is cleared, so listeners still receive the
		/// job that was left.
		/// </summary>
		public void LeaveJob()
		{
			if (currentJob != null)
			{
				jobLeftSignal.Dispatch(currentJob);
				currentJob = null;
			}
		}




		/// <summary>
		/// Leaves only when the entered job belongs to the given scene; a job in another scene
		/// stays entered.
		/// </summary>
		public void LeaveJobOfScene(string scene)
		{
			if (currentJob != null)
			{
				if (currentJob.GetConfig().buildingId == scene)
				{
					jobLeftSignal.Dispatch(currentJob);
					currentJob = null;
				}
			}
		}




		/// <summary>
		/// Gets the job details.
		/// </summary>
		/// <returns>The job details.</returns>
		/// <param name="id">Identifier.</param>
		public JobData GetJobById(string id)
		{
			VerifyConfigs();

			// Returns jobData.Clone() rather than the stored list entry, and null when no active
			// job has the id.
			var jobData = _data.activeJobs.FirstOrDefault(j => j.id == id);
			return jobData != null ? jobData.Clone() : null;
		}




		/// <summary>
		/// The returned job data is in state that only the id and stage fields are filled.
		/// </summary>
		/// <returns>The stateless job by identifier.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="stage">Stage.</param>
		public JobData GetStatelessJobById(string id, string stage)
		{
			// Builds a JobData that is never added to activeJobs, so nothing done to it is saved.
			var jobData = new JobData();
			jobData.id = id;
			jobData.stage = stage;
			var jobConfigData = jobConfigModel.GetConfig(id, true);
			jobData.SetConfig(jobConfigData);
			return jobData;
		}




		public void AddProgressToJob(string id, int val)
		{
			// This local shadows the currentJob field, so any active job can be advanced without
			// entering it; an unknown id does nothing and does not save.
			var currentJob = _data.activeJobs.FirstOrDefault(job => job.id == id);
			if (currentJob == null)
			{
				return;
			}
			currentJob.progress += val;
			Save();
		}




		/// <summary>
		/// This function only adds job to active jobs with initial values.
		/// This job can be entered via EnterJob afterwards.
		/// </summary>
		/// <returns><c>true</c>, if job to active jobs was added, <c>false</c> otherwise.</returns>
		/// <param name="jobId">Job identifier.</param>
		public bool AddJobToActiveJobs(string jobId)
		{
			// A duplicate id is refused with false. For the "FirstJobAfterTutorial" id the error
			// log is skipped, but the call still returns false.
			var jobData = _data.activeJobs.FirstOrDefault(j => j.id == jobId);
			if (jobData != null)
			{
				if (jobId != "FirstJobAfterTutorial")
				{
					Logger.LogError(_loggerModule, "AddJobToActiveJobs: Called with already active jobId=" + jobId + ". Check GLD for possible same job in 2 missions.");
				}
				return false;
			}
			var currentLevel = levelConfigModel.GetLevelConfig(playerStateModel.GetState().level);
			jobData = new JobData();
			var jobConfigData = jobConfigModel.GetConfig(jobId, false);
			jobData.SetConfig(jobConfigData);
			// A job whose config cannot be found is not added and nothing is saved.
			if (jobConfigData == null)
			{
				Logger.LogError(_loggerModule, "AddJobToActiveJobs: Called with illegal jobId=" + jobId);
				return false;
			}
			jobData.id = jobConfigData.id;
			// The start level, progress 0, not-extended flag and placeholder timeout are the fresh
			// state StartJob later overwrites; stage is not set here.
			jobData.startedAtLevel = currentLevel.index;
			jobData.progress = 0;
			jobData.extended = false;
			jobData.timeout = "2015-01-01T00:00:00Z";			
			_data.activeJobs.Add(jobData);

			PrepareJobRequirementTexts(jobData);

			return Save();
		}




		/// <summary>
		/// Activates inactive actions one at a time until actionsInView are active or none are
		/// left. Returns false without saving when there is no config or enough actions are already
		/// active. Example: actionsInView 3, five actions with one active, loops twice and
		/// activates two.
		/// </summary>
		private bool RecoverFromMissingActions(JobData job)
		{
			var jobConfigData = job.GetConfig();
			if (jobConfigData == null)
			{
				return false;
			}
			int numOfActiveActions = job.currentActions.Count(a => a.isActive);
			int numOfAllActions = job.currentActions.Count();
			if (numOfActiveActions >= jobConfigData.actionsInView)
			{
				return false;
			}
			while (numOfActiveActions < jobConfigData.actionsInView && numOfActiveActions < numOfAllActions)
			{
				ActionButtonStateData action = null;
				// HalfRandom picks at random among inactive actions with the lowest showCount of
				// all actions; if that minimum belongs only to active ones, it picks from every
				// inactive action instead.
				if (jobConfigData.actionOrder == "HalfRandom")
				{
					var minShowCount = job.currentActions.Select(a => a.showCount).Min();
					var actionsWithMinShowCount = job.currentActions.Where(a => a.showCount == minShowCount && a.isActive == false).ToList();
					if (actionsWithMinShowCount.Count() == 0)
					{
						actionsWithMinShowCount = job.currentActions.Where(a => a.isActive == false).ToList();
					}
					action = actionsWithMinShowCount.SelectRandom(1).First();
				}
				else if (jobConfigData.actionOrder == "Ordered")
				{
					var minShowCount = job.currentActions.Select(a => a.showCount).Min();
					var actionsWithMinShowCount = job.currentActions.Where(a => a.showCount == minShowCount && a.isActive == false).ToList();
					if (actionsWithMinShowCount.Count() == 0)
					{
						actionsWithMinShowCount = job.currentActions.Where(a => a.isActive == false).ToList();
					}
					action = actionsWithMinShowCount.OrderBy(a => a.GetIndex()).First();
				}
				else
				{
					action = job.currentActions.Where(a => a.isActive == false)
								.SelectRandom(1)
								.First();
				}
				// showCount is raised whenever an action is shown, which is what the least-shown
				// rule above balances across actions.
				action.isActive = true;
				action.showCount++;
				numOfActiveActions++;
			}
			return Save();
		}




		public void ShowStyleMeter()
		{
			// The stage is saved before the signal, so listeners see the StyleMeter stage.
			SetStage("StyleMeter");
			openStyleMeterSignal.Dispatch();
		}




		/// <summary>
		/// Needs an entered job; currentJob is dereferenced without a null check.
		/// </summary>
		public void SetStage(string stage)
		{
			currentJob.stage = stage;
			Save();
		}




		/// <summary>
		/// Starts the entered job: stage Working, a deadline of now plus the config timeout in
		/// minutes, or the placeholder timestamp when the timeout is 0, and a fresh action list
		/// from config, which drops any earlier action progress.
		/// </summary>
		public bool StartJob()
		{
			currentJob.stage = "Working";
			JobConfigData jobConfig = currentJob.GetConfig();
			currentJob.timeout = jobConfig.timeout != 0 ? serverTime.ToServerString(serverTime.GetLocalTime().AddMinutes(currentJob.GetConfig().timeout)) : "2015-01-01T00:00:00Z";
			currentJob.currentActions = jobConfig.actions.Select(a => new ActionButtonStateData(a)).ToList();		

			IEnumerable<ActionButtonStateData> activeActions = null;
			// Ordered shows the actionsInView actions with the smallest GetIndex; other orders use
			// SelectRandom. Each chosen action starts with showCount 1.
			if (jobConfig.actionOrder == "Ordered")
			{
				activeActions = currentJob.currentActions.OrderBy(a => a.GetIndex()).Take(jobConfig.actionsInView);
			}
			else if (jobConfig.actionOrder == "HalfRandom")
			{
				activeActions = currentJob.currentActions.SelectRandom(jobConfig.actionsInView);	
			}
			else
			{
				activeActions = currentJob.currentActions.SelectRandom(jobConfig.actionsInView);
			}

			foreach (var activeAction in activeActions)
			{
				activeAction.isActive = true;
				activeAction.showCount = 1;
			}

			jobStartedSignal.Dispatch(currentJob);

			return Save();
		}




		/// <summary>
		/// Writes a readable requirement text into the description of each item restriction in the
		/// job's config; called on load and when a job is added.
		/// </summary>
		public void PrepareJobRequirementTexts(JobData job)
		{
			foreach (var restriction in job.GetConfig().itemRestrictions)
			{
				restriction.description = PrepareJobRequirementText(restriction);	
			}
		}




		/// <summary>
		/// Builds text for rank, level and skill restrictions. The four skill types use the skill
		/// config's display name when one exists and the raw type name otherwise, e.g. a Dancing
		/// value 4 without config gives "Dancing level 4".
		/// </summary>
		public string PrepareJobRequirementText(RestrictionData restriction)
		{
			string description = string.Empty;
			switch (restriction.type)
			{
				case "Rank":
					description = "Min rank " + restriction.value;
					break;
				case "Level":
					description = "Min level " + restriction.value;
					break;
				case "MaxLevel":
					description = "Max level " + restriction.value;
					break;
				case "Creativity":
				case "Dancing":
				case "Performing":
				case "Fitness":
				{
					SkillConfigData skillConfig = skillConfigModel.GetConfig((restriction.type), true);
					if (skillConfig == null)
					{
						description = restriction.type + " level " + restriction.value;
					}
					else
					{
						description = skillConfig.name + " level " + restriction.value;
					}
				}
				break;
				default:
					description = restriction.type + " level " + restriction.value;
					break;
			}
			return description;
		}




		public string PrepareJobRequirementText(ItemRestrictionData restriction)
		{		
			// The target is lower-cased before matching, so "Legs" and "legs" both map to pants.
			string target = restriction.target.ToLower();		

			// A Specific Outfit restriction names the item from outfit config and skips the
			// article, tag and style-point logic below.
			if (restriction.type == "Specific Outfit")
			{
				var outfitItem = outfitConfigModel.GetConfig(restriction.target, true);
				if (outfitItem == null)
				{
					Logger.LogError(_loggerModule, "Found job with ileggal item id: " + restriction.target);
					return "Illegal restriction, ignored";
				}
				return "Wear " + outfitItem.name;
			}

			// "Wear a" is turned into "Wear an" below when the text starts with a vowel; targets
			// that read as plurals switch to plain "Wear".
			string prefix = "Wear a";
			string description = string.Empty;

			if (restriction.type == "Outfit")
			{
				if (target == string.Empty)
				{
					target = "outfit";
				}
				else if (target == "torso")
				{
					target = "shirt";
				}
				else if (target == "body")
				{
					target = "dress";
				}
				else if (target == "legs")
				{
					target = "pants";
					prefix = "Wear";
				}			
				else if (target == "feet")
				{
					target = "shoes";
					prefix = "Wear";
				}
				else if (target == "earings")
				{
					target = "earrings";
					prefix = "Wear";
				}
				else if (target == "eyewear")
				{
					target = "glasses";
					prefix = "Wear";
				}
				else if (target == "purse")
				{
					target = "bag";
				}
			}
			if (restriction.type == "Makeup")
			{
				if (target == string.Empty)
				{
					target = "makeup";
				}
				else if (target == "hair")
				{
					target = "hair";
					// For hair the prefix carries the sentence and the word hair itself is left
					// out below, so only the tags describe the hair.
					prefix = "Make sure your hair is ";
				}
				else if (target == "nails")
				{
					target = "nail polish";
				}
				else if (target == "lips")
				{
					target = "lipstick";
				}
				else if (target == "skin")
				{
					target = "skin tone";
				}
				else if (target == "eyeshade")
				{
					target = "eyeshadow";
				}
			}

			// Commas in tags become spaces and come before the target. Example: Outfit, target
			// "legs", tags "red,casual", 2 style points gives "Wear red casual pants, having at
			// least 2 style points".
			if (!restriction.tags.IsNullOrEmpty())
			{
				description += restriction.tags.Replace(',', ' ') + " ";	
			}
			if (target != "hair")
			{
				description += target;	
			}
			// The plural "s" is added only above one point; with 0 points the style-point clause
			// is left out entirely.
			string sPoints = restriction.stylePoints <= 1 ? string.Empty : "s";
			if (restriction.stylePoints > 0)
			{
				description += ", having at least " + restriction.stylePoints + " style point" + sPoints;
			}
			description = description.ToLower();

			// The vowel test looks at the first letter of the lower-cased description, e.g. target
			// "outfit" gives "Wear an outfit", while "purse" gives "Wear a bag".
			if (prefix.EndsWith("a"))
			{
				if (description[0] == 'a' || description[0] == 'e' || description[0] == 'i' || description[0] == 'o' || description[0] == 'u')
				{
					prefix += 'n';
				}
			}
			description = prefix + " " + description;
			return description;
		}




		/// <summary>
		/// Compares local time with the saved deadline. A config timeout of 0 or an empty saved
		/// timeout means no timer, so it returns false.
		/// </summary>
		public bool IsTimerComplete()
		{
			VerifyConfigs();
			var timeout = currentJob.GetConfig().timeout;
			if (timeout == 0 || currentJob.timeout.IsNullOrEmpty())
			{
				return false;
			}
			return serverTime.GetLocalTime() >= ServerTimeService.ToLocal(currentJob.timeout);
		}




		public int CurrentNumOfStars()
		{
			return NumOfStars(currentJob);
		}




		/// <summary>
		/// Unlike IsTimerComplete, this is true only for an extended job whose extended deadline
		/// has passed; a job that was never extended never counts as timed out here.
		/// </summary>
		public bool JobTimeout(JobData job)
		{
            if (job.GetConfig() == null || job.GetConfig().timeout == 0 || job.timeout.IsNullOrEmpty())
			{
				return false;
			}
			return job.extended && (serverTime.GetLocalTime() >= ServerTimeService.ToLocal(job.timeout));
		}




		/// <summary>
		/// Stars come from progress as a fraction of the start level's jobProgressBar, with
		/// thresholds from general parameters, defaulting to 30% and 45%. Example: bar 200,
		/// progress 70 gives 0.35, at least 0.30 but under 0.45, so 1 star; 200 or more gives 3.
		/// </summary>
		public int NumOfStars(JobData job)
		{
			var levelConfig = levelConfigModel.GetLevelConfig(job.startedAtLevel);
			float percentageCompleted = (float)job.progress / (float)levelConfig.jobProgressBar;

			var firstStar = generalParameterConfigModel.GetInt("JobProgressBarFirstStarPercentage", 30) / 100.0f;
			var secondStar = generalParameterConfigModel.GetInt("JobProgressBarSecondStarPercentage", 45) / 100.0f;

			if (percentageCompleted < firstStar)
			{
				return 0;
			}
			else if (percentageCompleted < secondStar)			
			{
				return 1;
			}
			else if (percentageCompleted < 1.0)
			{
				return 2;
			}
			else
			{
				return 3;
			}
		}






		
		/// <summary>
		/// Adds any config actions missing from the entered job and activates them all, raising
		/// showCount for each newly shown one; nothing is saved.
		/// </summary>
		public void DebugMuchWork()
		{
			if (currentJob == null || currentJob.GetConfig() == null)
			{
				return;
			}
			var jobActionsIds = currentJob.currentActions.Select(action => action.id).ToList();
			var missingActions = currentJob.GetConfig().actions.Where(action => !jobActionsIds.Contains(action.id)).ToList();
			foreach (var missingAction in missingActions)
			{
				currentJob.currentActions.Add(new ActionButtonStateData(missingAction));	
			}
			foreach (var action in currentJob.currentActions)
			{
				if (!action.isActive)
				{
					action.isActive = true;
					action.showCount++;
				}
			}
		}


		/// <summary>
		/// Sets the deadline of each working job with a timer to now and clears its extended flag,
		/// then saves if any job changed.
		/// </summary>
		public void DebugFailAll()
		{
			
			bool needToSave = false;
			foreach (var job in _data.activeJobs)
			{
				if (job.IsDuringWork() && job.GetConfig().timeout > 0)
				{
					job.timeout = serverTime.GetAsServerString();
					job.extended = false;
					needToSave = true;
				}
			}
			if (needToSave)
			{
				Save();
			}
		}




		/// <summary>
		/// Sets each working job's progress to one below its bar and returns the total progress
		/// added. Example: bar 100, progress 40 becomes 99, adding 59. A job already at or above 99
		/// is still set to 99 but adds nothing to the total.
		/// </summary>
		public int DebugFinishAll()
		{
			
			bool needToSave = false;
			int progress = 0;
			foreach (var job in _data.activeJobs)
			{	
				if (job.IsDuringWork())
				{
					var prevProgress = job.progress;
					job.progress = levelConfigModel.GetLevelConfig(job.startedAtLevel).jobProgressBar - 1;
					if (prevProgress < job.progress)
					{
						progress += job.progress - prevProgress;
					}
					needToSave = true;
				}
			}
			if (needToSave)
			{
				Save();
			}
			return progress;
		}




		/// <summary>
		/// Clears the active jobs without saving and leaves currentJob as it is.
		/// </summary>
		public void DebugResetForEndTutorial()
		{
			_data.activeJobs.Clear();
		}




		/// <summary>
		/// Counts one click on an active action. When the action reaches its click count, its
		/// clicks go to job progress, its counter resets and another action takes its place.
		/// Example: bar 100, job at 78, an action needing 3 clicks at 2; the third click makes the
		/// job 81 and fires JobProgress80.
		/// </summary>
		public bool ClickAction(string actionId, ActionButtonView actionView)
		{			
			if (currentJob == null)
			{
				return false;
			}
			
			var action = currentJob.currentActions.FirstOrDefault(item => item.id == actionId);				
			if (action == null) {
				Logger.LogWarning(_loggerModule, "ClickAction called will illegal actionId="+actionId);
				return false;
			}
			var currentLevel = levelConfigModel.GetLevelConfig(currentJob.startedAtLevel);
			float prevPercent = currentJob.progress / (float)currentLevel.jobProgressBar;

			action.progress ++;
			jobActionSignal.Dispatch(actionView);
			if (action.progress >= action.GetClicks())
			{
				currentJob.progress += action.progress;
				action.progress = 0;
				ActionButtonStateData chosenAction = null;
				try
				{
					// When the job has exactly actionsInView actions there is no inactive one to
					// swap in, so the clicked action is chosen again.
					if (currentJob.currentActions.Count() == currentJob.GetConfig().actionsInView)
					{
						chosenAction = action;
					}
					else if (currentJob.GetConfig().actionOrder == "HalfRandom")
					{
						var minShowCount = currentJob.currentActions.Select(a => a.showCount).Min();
						var actionsWithMinShowCount = currentJob.currentActions.Where(a => a.showCount == minShowCount && a.isActive == false).ToList();
						if (actionsWithMinShowCount.Count() == 0)
						{
							actionsWithMinShowCount = currentJob.currentActions.Where(a => a.isActive == false).ToList();
						}
						chosenAction = actionsWithMinShowCount.SelectRandom(1).First();
					}
					else if (currentJob.GetConfig().actionOrder == "Ordered")
					{
						var minShowCount = currentJob.currentActions.Select(a => a.showCount).Min();
						var actionsWithMinShowCount = currentJob.currentActions.Where(a => a.showCount == minShowCount && a.isActive == false).ToList();
						if (actionsWithMinShowCount.Count() == 0)
						{
							actionsWithMinShowCount = currentJob.currentActions.Where(a => a.isActive == false).ToList();
						}
						chosenAction = actionsWithMinShowCount.OrderBy(a => a.GetIndex()).First();
					}
					else
					{
						chosenAction = currentJob.currentActions.Where(a => a.isActive == false).SelectRandom(1).First();
					}
				}
				catch (Exception e)
				{
					Logger.LogWarning(LoggerModules.CityGirl, string.Format("exception in JobStateModel: {0}\n{1}", e.Message, e.StackTrace));
					if (chosenAction == null)
					{
						chosenAction = action;
					}
				}

				// Deactivating before activating matters when the chosen action is the clicked
				// one: the second line turns it back on.
				action.isActive = false;
				chosenAction.isActive = true;
				chosenAction.showCount++;
			}
			bool saveSucceeded = Save();
			float nextPercent  = currentJob.progress / (float)currentLevel.jobProgressBar;
			// The 100% mission fires when progress first reaches or passes the bar, including
			// progress that jumps past the bar in one step.
			if (currentJob.progress >= currentLevel.jobProgressBar && prevPercent < 1.0f)
			{
				triggerMissionSignal.Dispatch("JobProgress100");	
			}
			else if (nextPercent >= 0.8f && prevPercent < 0.8f)
			{
				triggerMissionSignal.Dispatch("JobProgress80");
			}
			return saveSucceeded;
		}


		/// <summary>
		/// Drops the entered job and every active job, then saves.
		/// </summary>
		public void DebugResetJobs()
		{
			currentJob = null;
			_data.activeJobs.Clear();
			Save();
		}




		/// <summary>
		/// Resets progress and sets the FirstChat stage on every active job; actions and timers are
		/// kept.
		/// </summary>
		public void DebugRestartJobs()
		{
			foreach (JobData job in _data.activeJobs)
			{
				job.progress = 0;
				job.stage = "FirstChat";
			}
			Save();
		}




		/// <summary>
		/// Reads a general parameter named after the career, e.g. "Film" reads "FilmTitle", and
		/// returns an empty string if it is missing.
		/// </summary>
		public string GetCareerName(string careerId)
		{
			return generalParameterConfigModel.GetString(careerId + "Title", string.Empty);
		}




		/// <summary>
		/// A job can be extended once, and only when its config gives a positive extension.
		/// </summary>
		public bool CanExtend()
		{
			if (currentJob == null)
			{
				return false;
			}
			return currentJob.GetConfig().extention > 0 && !currentJob.extended;
		}




		/// <summary>
		/// Always offers the config extension minutes as a Time reward. An Energy reward,
		/// ExtendedJobEnergyBonus (default 5), is added only when the player's energy is below
		/// MinEnergyToCompleteJob (default 5), e.g. energy 3 gets it.
		/// </summary>
		public List<RewardItemData> GetExtendedJobRewards()
		{
			var list = new List<RewardItemData>();
			int extentionMinutes = currentJob.GetConfig().extention;
			var rewardTime = new RewardItemData();
			rewardTime.value = extentionMinutes;
			rewardTime.type = "Time";
			rewardTime.extraInfo = currentJob.id;
			list.Add(rewardTime);
			int minEnergyToCompleteJob = generalParameterConfigModel.GetInt("MinEnergyToCompleteJob", 5);
			if (playerStateModel.GetState().energy < minEnergyToCompleteJob)
			{
				var rewardEnergy = new RewardItemData();
				rewardEnergy.value = generalParameterConfigModel.GetInt("ExtendedJobEnergyBonus", 5);
				rewardEnergy.type = "Energy";
				rewardEnergy.extraInfo = currentJob.id;
				list.Add(rewardEnergy);
			}
			return list;
		}




		/// <summary>
		/// The bonus is a percentage of the start level's bar, rounded up, e.g. bar 147 at the
		/// default 20% gives 29.4, rounded up to 30 JobPoints.
		/// </summary>
		public List<RewardItemData> GetStartJobBonusReward()
		{
			var list = new List<RewardItemData>();

			var rewardJobProgress = new RewardItemData();
			var levelConfig = levelConfigModel.GetLevelConfig(currentJob.startedAtLevel);
			int jobBouns = generalParameterConfigModel.GetInt("RewardVideoJobPercentageBonus", 20);
			float jobBonusFloat = jobBouns / 100.0f;
			
			rewardJobProgress.value = Mathf.CeilToInt(levelConfig.jobProgressBar * jobBonusFloat);
			rewardJobProgress.type = "JobPoints";
			rewardJobProgress.extraInfo = currentJob.id;
			list.Add(rewardJobProgress);

			return list;
		}




		/// <summary>
		/// Marks the job extended before saving, so a second call is refused and CanExtend turns
		/// false. The new deadline counts from now, not from the old deadline.
		/// </summary>
		public void ExtendTimer(int minutes)
		{	
			if (currentJob == null)
			{
				Logger.LogError("ExtendTimer: Attempt to extend job while current job is null");
				return;
			}
			if (currentJob.extended)
			{
				Logger.LogError("ExtendTimer: Attempt to extend job that's already extended jobId=" + currentJob.id);
				return;
			}
			currentJob.extended = true;
			currentJob.timeout = serverTime.ToServerString(serverTime.GetLocalTime().AddMinutes(minutes));
			jobExtendTimerResponseSignal.Dispatch(currentJob);
			Save();
		}




		/// <summary>
		/// The job is removed from the list and saved, but the signal still receives it, since
		/// currentJob is cleared only at the end.
		/// </summary>
		public void EndJob()
		{
			currentJob.stage = "JobEnded";
			_data.activeJobs.Remove(currentJob);
			jobEndSignal.Dispatch(currentJob);
			Save();
			currentJob = null;
		}




		/// <summary>
		/// Removes an active job by id whether or not it is entered; currentJob is not touched.
		/// </summary>
		public void CancelJob(string jobId, bool logNotActiveAsError = true)
		{
			var jobData = _data.activeJobs.FirstOrDefault(j => j.id == jobId);
			if (jobData == null)
			{
				if (logNotActiveAsError)
				{
					Logger.LogError("CancelJob: Attempt to cancel job that's not in the active jobs jobId=" + jobId + ". Ignoring call");
				}
				return;
			}
			_data.activeJobs.Remove(jobData);
			Save();
		}




		public void StartFinalChat()
		{
			SetStage("FinalChat");
		}




		/// <summary>
		/// True once progress reaches the bar of the level the job started at, matching the
		/// condition that fires JobProgress100.
		/// </summary>
		public bool DidCompleteProgressForJob()
		{
			var levelConfig = levelConfigModel.GetLevelConfig(currentJob.startedAtLevel);	
			return currentJob.progress >= levelConfig.jobProgressBar;
		}




		/// <summary>
		/// Returns the saved string of the earliest real deadline among active jobs, starting from
		/// a far-future sentinel, or an empty string when no job has one.
		/// </summary>
		public string GetNearestJobTimeout()
		{
			VerifyConfigs();

			DateTime nearest = new DateTime(2100, 1, 1);
			string result = string.Empty;
			foreach (var job in _data.activeJobs)
			{
				// Only an exact empty string or the placeholder timestamp is skipped here. A null
				// timeout would go on to the ToLocal call.
				if (job.timeout == string.Empty || job.timeout == "2015-01-01T00:00:00Z")
				{
					continue;
				}
				DateTime jobTimeout = ServerTimeService.ToLocal(job.timeout);
				if (jobTimeout.Subtract(nearest).TotalSeconds < 0)
				{
					nearest = jobTimeout;
					result = job.timeout;
				}
			}
			return result;
		}




		/// <summary>
		/// Builds a single Cash reward with 100% chance, worth the bar times the per-energy reward,
		/// rounded up, e.g. 100 × 1.25 = 125. A null level config gives 100.
		/// </summary>
		public RewardConfigData GetStar1Reward(LevelConfigData levelConfig)
		{
			RewardItemData currentCurrencyReward = new RewardItemData();
            currentCurrencyReward.type = "Cash";
            if (levelConfig != null)
            {
                currentCurrencyReward.value = (int)Math.Ceiling((decimal)(levelConfig.jobProgressBar * levelConfig.perEnergyJobReward));
            }
            else
            {
                Logger.LogError("GetStar1Reward: Got null level config, setting default reward value 100 cash.");
                currentCurrencyReward.value = 100;
            }
            currentCurrencyReward.chance = 100;
			RewardConfigData startJobReward = new RewardConfigData();
			startJobReward.rewardItems.Add(currentCurrencyReward);
			startJobReward.id = "JobStar1Reward";
			return startJobReward;
		}




		/// <summary>
		/// Uses the player's current level, not a job's start level, and falls back to 100 when
		/// that level has no config.
		/// </summary>
		public int GetJobProgressSize()
		{
			var currentLevel = levelConfigModel.GetLevelConfig(playerStateModel.GetState().level);
			
			return currentLevel != null ? currentLevel.jobProgressBar : 100;
		}
	}
}
