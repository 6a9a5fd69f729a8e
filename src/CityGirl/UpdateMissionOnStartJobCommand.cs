/*
 * Tells the mission model that the job with the injected job's id has started.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class UpdateMissionOnStartJobCommand : Command
	{
		[Inject] public JobData job { get; set; }
		[Inject] public MissionStateModel missionStateModel { get; set; }

		public override void Execute()
		{
			missionStateModel.UpdateJobStart(job.id);
		}
	}
}
