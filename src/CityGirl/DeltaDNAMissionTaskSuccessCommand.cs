/*
 * Records a "taskCompleted" event with the same mission and task identification as the
 * task-started event, plus the target and tags when present. For timed tasks, it also reports how
 * many minutes were left on the task's timer at completion.
 */
using System;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAMissionTaskSuccessCommand : DeltaDNABaseCommand
	{
		public DeltaDNAMissionTaskSuccessCommand() {}

		#region Strange Injections

		[Inject]
		public TaskData taskData { get; set; }

		[Inject]
		public ServerTimeService serverTimeService {get; set;}

		[Inject]
		public MissionStateModel missionStateModel {get; set;}

		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			MissionConfigData missionConfigData = missionStateModel.missionConfigModel.GetConfig(taskData.GetMisisonId(), true);
			var eventBuilder = new GameEvent("taskCompleted");

			eventBuilder.AddParam("missionID", missionConfigData.id)
				.AddParam("missionName", missionConfigData.title)
					.AddParam("missionType", missionConfigData.type)
					.AddParam("taskID", missionConfigData.id + "_" + taskData.index)
					.AddParam("taskType", taskData.GetConfig().type)
					.AddParam("taskAmount", taskData.GetConfig().value);

			if (!taskData.GetConfig().target.IsNullOrEmpty())
			{
				eventBuilder.AddParam("taskParam1", taskData.GetConfig().target);
			}

			if (!taskData.GetConfig().tags.IsNullOrEmpty())
			{
				eventBuilder.AddParam("taskParam2", taskData.GetConfig().tags);
			}

			int timeoutMinutes = missionStateModel.GetTaskTimeoutTotalMinutes(taskData);
				// Only tasks with a positive total timeout have a timer, so untimed tasks leave
				// out timerRemainingMinutes.
				if(timeoutMinutes > 0)
				{
					TimeSpan availableAfter = serverTimeService.TimeLeft(taskData.GetTaskTimeout());
					// Minutes left until the task timeout, rounded to the nearest whole minute;
					// for example, 9.6 minutes left is reported as 10.
					int timeRemaining = Convert.ToInt32(availableAfter.TotalMinutes);
					eventBuilder.AddParam("timerRemainingMinutes", timeRemaining);
				}
				

			RecordEvent(eventBuilder);
		}

		#endregion
	}
}
