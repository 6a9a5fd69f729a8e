/*
 * Records the end of a mission as "missionCompleted" or "missionFailed", chosen by the injected
 * success flag. Success is described from the mission's config alone, with its reward when one is
 * set. Failure uses the live mission state to report up to four task statuses and how many of them
 * succeeded. Both paths share AddBasicMissionParams for name, id, type and whether a tutorial is
 * active in the current scene.
 */
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAMissionCompleteCommand : DeltaDNABaseCommand
	{
		public DeltaDNAMissionCompleteCommand() 
		{}

		#region Strange Injections

		[Inject]
		public string missionId {get; set;}
		
		[Inject]
		public bool success {get; set;}

		[Inject]
		public TutorialStateModel tutorialStateModel {get; set;}

		[Inject]
		public MissionConfigModel missionConfigModel {get; set;}

		[Inject]
		public RewardConfigModel rewardConfigModel {get; set;}

		[Inject]
		public MissionStateModel missionStateModel {get; set;}

		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			// Both are fetched up front, though only the config is used on success and only the
			// state on failure.
			MissionConfigData missionConfigData = missionConfigModel.GetConfig(missionId, true);
			MissionData missionData = missionStateModel.GetMissionById(missionId);

			if (success)
			{
				RecordMissionSuccess(missionConfigData);
			}
			else
			{
				RecordMissionFailure(missionData);
			}
		}

		#endregion

		private void RecordMissionSuccess(MissionConfigData missionData)
		{
			var eventBuilder = new GameEvent("missionCompleted");

			AddBasicMissionParams(eventBuilder, missionData);

			if (!missionData.rewardId.IsNullOrEmpty())
			{
				eventBuilder.AddReward("reward", rewardConfigModel.GetReward(missionData.rewardId));
			}

			eventBuilder.AddParam("tasksRequired", missionData.tasks.Count);
			RecordEvent(eventBuilder);
		}

		private void RecordMissionFailure(MissionData missionData)
		{
			var eventBuilder = new GameEvent("missionFailed");

			AddBasicMissionParams(eventBuilder, missionData.GetConfig());

			eventBuilder.AddParam("tasksRequired", missionData.GetConfig().tasks.Count);

			var tasks = missionData.tasks;
			// At most four tasks are reported: with 6 tasks, only task1_Status to task4_Status are
			// sent.
			int maxNumOfTasks = tasks.Count <= 4 ? tasks.Count : 4;
			int numOfCompletedTasks = 0;

			for (int i = 0; i < maxNumOfTasks; i++)
			{
				eventBuilder.AddParam("task" + (i + 1) + "_Status", tasks[i].status);

				// tasksCompleted counts only those first four tasks whose status is "Success".
				if (tasks[i].status == "Success")
				{
					numOfCompletedTasks += 1;
				}
			}

			eventBuilder.AddParam("tasksCompleted", numOfCompletedTasks);
			eventBuilder.AddParam("terminationReason", "timer");

			RecordEvent(eventBuilder);
		}

		private void AddBasicMissionParams(GameEvent eventBuilder, MissionConfigData missionData)
		{
			eventBuilder.AddParam("missionName", missionData.title)
				.AddParam("missionID", missionData.id)
					.AddParam("isTutorial", tutorialStateModel.IsTutorialActiveInCurrentScene)
					.AddParam("missionType", missionData.type)
					;
		}
	}
}
