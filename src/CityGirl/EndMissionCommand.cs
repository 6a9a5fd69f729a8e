/*
 * Ends a mission found by its id. A mission in the "Success" stage sends a reward request for its
 * configured reward at the given origin, then a completion signal with true. A "Failed" mission
 * sends only a completion signal with false, and any other stage sends nothing. An unknown id logs
 * an error and stops.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class EndMissionCommand : Command
	{
		[Inject] public string missionId { get; set; }
		[Inject] public Vector3 origin { get; set; }
		[Inject] public CreateRewardRequestSignal createRewardRequestSignal { get; set; }
		[Inject] public MissionStateModel missionStateModel { get; set; }
		[Inject] public MissionCompleteSignal missionCompleteSignal { get; set; }

		public override void Execute()
		{
			MissionData mission = missionStateModel.GetMissionById(missionId);
			if (mission == null)
			{
				Logger.LogError("EndMissionCommand", "Execute cannot find mission " + missionId);
				return;
			}

			if (mission.stage == "Success")
			{
				createRewardRequestSignal.Dispatch(mission.GetConfig().rewardId, origin, false);
				missionCompleteSignal.Dispatch(missionId, true);
			}
			else if (mission.stage == "Failed")
			{
				missionCompleteSignal.Dispatch(missionId, false);
			}

			// Runs after the dispatches, so their listeners run before the model ends the mission.
			missionStateModel.EndMission(missionId);
		}
	}
}
