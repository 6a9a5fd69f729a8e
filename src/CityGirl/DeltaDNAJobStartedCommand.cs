/*
 * Records a "jobStarted" event with the job's id, name and configured timeout, plus the energy
 * required by the config of the level it was started at.
 */
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAJobStartedCommand : DeltaDNABaseCommand
	{
		public DeltaDNAJobStartedCommand() {}

		#region Strange Injections

		[Inject]
		public JobData jobData {get; set;}

		[Inject]
		public JobStateModel jobStateModel {get; set;}

		[Inject]
		public LevelConfigModel levelConfigModel {get; set;}

		[Inject]
		public MissionStateModel missionStateModel {get; set;}

		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			LevelConfigData missionLevelConfigData = levelConfigModel.GetLevelConfig(jobData.startedAtLevel);

			var eventBuilder = new GameEvent("jobStarted")
				.AddParam("jobID", jobData.id)
					.AddParam("jobName", jobData.GetConfig().name)
					.AddParam("jobTimerMinutes", jobData.GetConfig().timeout)
					.AddParam("energyRequired", missionLevelConfigData.jobProgressBar)
					;

			// A job outside any mission has no mission data, so jobType is left out.
			MissionData missionData = missionStateModel.GetMissionWithJob(jobData.id);

			if (missionData != null)
			{
				eventBuilder.AddParam("jobType", missionData.GetConfig().type);
			}

			RecordEvent(eventBuilder);
		}

		#endregion
	}
}
