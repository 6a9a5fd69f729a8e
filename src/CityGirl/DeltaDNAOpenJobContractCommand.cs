/*
 * Records one "jobRequirements" event per item restriction configured for a job. Each event names
 * the job and the restriction's target, type and style points. requirementAutoCompleted reports
 * whether the player's outfit and makeup state can meet the restriction. jobType is added only
 * when the job belongs to a mission.
 */
using DeltaDNA;
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl
{
	internal class DeltaDNAOpenJobContractCommand : DeltaDNABaseCommand
	{
		public DeltaDNAOpenJobContractCommand() {}

		#region Strange Injections

		[Inject]
		public JobData jobData {get; set;}

		[Inject]
		public JobStateModel jobStateModel {get; set;}

		[Inject]
		public MissionStateModel missionStateModel {get; set;}

		[Inject]
		public OutfitStateModel outfitStateModel {get; set;}

		[Inject]
		public MakeupStateModel makeupStateModel {get; set;}

		[Inject]
		public PlayerStateModel playerStateModel {get; set;}

		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			MissionData missionData = missionStateModel.GetMissionWithJob(jobData.id);

			// A job with no item restrictions records no event.
			foreach (var restriction in jobData.GetConfig().itemRestrictions)
			{
				var eventBuilder = new GameEvent("jobRequirements")
					.AddParam("jobID", jobData.id)
						.AddParam("jobName", jobData.GetConfig().name);

				if(missionData != null)
				{
					eventBuilder.AddParam("jobType", missionData.GetConfig().type);
				}

				eventBuilder.AddParam("requirement_Id", restriction.target)
						.AddParam("requirement_Type", restriction.type)
						.AddParam("requirementAmount", restriction.stylePoints)
						.AddParam("requirementAutoCompleted", CanPlayerMatchItemRestriction(restriction));

				RecordEvent(eventBuilder);
			}
		}

		#endregion

		private bool CanPlayerMatchItemRestriction(ItemRestrictionData restriction)
		{

			// True only when both the outfit and the makeup state models report that the
			// restriction can be matched.
			return outfitStateModel.CanPlayerMatchItemRestriction(restriction) && makeupStateModel.CanPlayerMatchItemRestriction(restriction);
		}
	}
}
