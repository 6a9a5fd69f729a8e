/*
 * Records a "jobCompleted" event when a job ends. Execute reads the job's star score from the job
 * state model and the energy required from the config of the level the job started at. The energy
 * cap comes from the config of the player's current level. GetRewards turns the star score into
 * the list of tier rewards earned. Mission id and type are added only when the job belongs to a
 * mission, and extension cost and gain only when the job was extended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DeltaDNA;


namespace TabTale.CityGirl
{
	internal class DeltaDNAJobCompletedCommand : DeltaDNABaseCommand
	{
		public DeltaDNAJobCompletedCommand() {}

		#region Strange Injections

		[Inject]
		public JobData jobData {get; set;}

		[Inject]
		public JobStateModel jobStateModel {get; set;}

		[Inject]
		public LevelConfigModel levelConfigModel {get; set;}

		[Inject]
		public PlayerStateModel playerStateModel {get; set;}

		[Inject]
		public MissionStateModel missionStateModel {get; set;}

		[Inject]
		public ServerTimeService serverTimeService {get; set;}


		[Inject]
		public RewardConfigModel rewardConfigModel {get; set;}



		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			// Energy required comes from the level the job started at, so a level-up during the
			// job does not change it.
			LevelConfigData missionLevelConfigData = levelConfigModel.GetLevelConfig(jobData.startedAtLevel);
			int maxEnergy = levelConfigModel.GetLevelConfig(playerStateModel.GetState().level).maxEnergy;
			int jobScore = jobStateModel.NumOfStars(jobData);

			var eventBuilder = new GameEvent("jobCompleted")
				.AddParam("jobID", jobData.GetConfig().id)
					.AddParam("jobName", jobData.GetConfig().name)
					.AddReward("jobCompleted", GetRewards(jobData, jobScore))
					.AddParam("energyMax", maxEnergy)
					.AddParam("energyRequired", missionLevelConfigData.jobProgressBar)
					;

			MissionData missionData = missionStateModel.GetMissionWithJob(jobData.id);

			if (missionData != null)
			{
				eventBuilder.AddParam("missionID", missionData.id);
				eventBuilder.AddParam("jobType", missionData.GetConfig().type);
			}

			eventBuilder.AddParam("jobScore", jobScore)
				.AddParam("jobTimerMinutes", Convert.ToInt32(serverTimeService.TimeLeft(jobData.timeout).TotalMinutes))
				.AddParam("extension", jobData.extended);

			if (jobData.extended)
			{
				eventBuilder.AddParam("extensionSpent", jobData.GetConfig().extentionPrice)
					.AddParam("extensionReceived", jobData.GetConfig().extention);
			}

			RecordEvent(eventBuilder);
		}

		#endregion

		/// <summary>
		/// Stars are cumulative: a score of 2 yields the first item of the star-1 reward and then
		/// of the star-2 reward, while 0 stars yields an empty list.
		/// </summary>
		private IList<RewardItemData> GetRewards(JobData jobData, int numOfStars)
		{
			IList<RewardItemData> rewards = new List<RewardItemData>();
			IList<RewardItemData> reward;

			LevelConfigData missionLevelConfigData = levelConfigModel.GetLevelConfig(jobData.startedAtLevel);

			if (numOfStars >= 1)
			{
				reward = jobStateModel.GetStar1Reward(missionLevelConfigData).rewardItems;
				rewards.Add(reward[0]);
			}

			if (numOfStars >= 2)
			{
				reward = rewardConfigModel.GetReward(missionLevelConfigData.jobStar2RewardId);
				rewards.Add(reward[0]);
			}

			if (numOfStars >= 3)
			{
				reward = rewardConfigModel.GetReward(missionLevelConfigData.jobStar3RewardId);
				rewards.Add(reward[0]);
			}
			
			return rewards;
		}

	}
}
