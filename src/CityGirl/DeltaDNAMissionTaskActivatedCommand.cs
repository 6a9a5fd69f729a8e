/*
 * Records a "taskStarted" event when a mission task becomes active, identifying the mission from
 * config and the task by a composite id. Optional fields are added only when present: a timer when
 * the task has a positive timeout, an availability delay when one is configured, and the target
 * and tags when non-empty.
 */
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAMissionTaskActivatedCommand : DeltaDNABaseCommand
	{
		public DeltaDNAMissionTaskActivatedCommand() {}

		#region Strange Injections

		[Inject]
		public TaskData taskData { get; set; }

		[Inject]
		public MissionStateModel missionStateModel {get; set;}

		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			MissionConfigData missionConfigData = missionStateModel.missionConfigModel.GetConfig(taskData.GetMisisonId(), true);

			var eventBuilder = new GameEvent("taskStarted")
				.AddParam("missionID", missionConfigData.id)
					.AddParam("missionName", missionConfigData.title)
					.AddParam("missionType", missionConfigData.type)
					.AddParam("taskID", missionConfigData.id + "_" + taskData.index)
					.AddParam("taskType", taskData.GetConfig().type)
					;

			int timeoutMinutes = missionStateModel.GetTaskTimeoutTotalMinutes(taskData);

			if (timeoutMinutes > 0)
			{
				eventBuilder.AddParam("timerMinutes", timeoutMinutes);
			}

			// A zero or negative delay leaves availabilityTimer out.
			if (taskData.GetConfig().availabilityDelayTimeout > 0)
			{
				eventBuilder.AddParam("availabilityTimer", taskData.GetConfig().availabilityDelayTimeout);
			}

			eventBuilder.AddParam("taskAmount", taskData.GetConfig().value);

			if (!taskData.GetConfig().target.IsNullOrEmpty())
			{
				eventBuilder.AddParam("taskParam1", taskData.GetConfig().target);
			}

			if (!taskData.GetConfig().tags.IsNullOrEmpty())
			{
				eventBuilder.AddParam("taskParam2", taskData.GetConfig().tags);
			}
			RecordEvent(eventBuilder);
		}

		#endregion
	}
}
