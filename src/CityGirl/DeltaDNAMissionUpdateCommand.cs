/*
 * Records a "missionStarted" event for each mission listed as new in the injected HUD update. Each
 * event carries the name, id, type, tutorial state and configured task count. An update with no
 * new missions records nothing.
 */
using System;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAMissionUpdateCommand : DeltaDNABaseCommand
	{
		public DeltaDNAMissionUpdateCommand() {}

		#region Strange Injections

		[Inject]
		public MissionHudUpdateData missionHudUpdateData {get; set;}

		[Inject]
		public TutorialStateModel tutorialStateModel {get; set;}

		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			foreach (MissionData data in missionHudUpdateData.newMissions)
			{
				MissionStarted(data);
			}
		}

		#endregion

		private void MissionStarted(MissionData data)
		{
			var eventBuilder = new GameEvent("missionStarted");

			AddBasicMissionParams(eventBuilder, data);

			// The task count comes from the mission config rather than from the live task list.
			eventBuilder.AddParam("tasksRequired", data.GetConfig().tasks.Count);

			RecordEvent(eventBuilder);
		}

		private void AddTasksData(MissionData missionData, GameEvent eventBuilder)
		{
			var tasks = missionData.tasks;
			int numTasks = tasks.Count <= 4 ? tasks.Count : 4;

			for (int i = 0; i < numTasks; i++)
			{
				eventBuilder.AddParam("task" + (i + 1) + "_ID", tasks[i].GetConfig().target);
				eventBuilder.AddParam("task" + (i + 1) + "_type", tasks[i].GetConfig().type);
			}
		}

		/// <summary>
		/// Title and type are read through the mission's config, while the id comes from the state
		/// object itself.
		/// </summary>
		private void AddBasicMissionParams(GameEvent eventBuilder, MissionData data)
		{
			eventBuilder.AddParam("missionName", data.GetConfig().title)
				.AddParam("missionID", data.id)
					.AddParam("isTutorial", tutorialStateModel.IsTutorialActiveInCurrentScene)
					.AddParam("missionType", data.GetConfig().type)
					;
		}
	}
}
