/*
 * Reports a finished job to the mission model. It counts as a failure when it timed out or earned
 * zero stars, and as a success otherwise.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class UpdateMissionOnEndJobCommand : Command
	{
		[Inject] public JobData job { get; set; }
		[Inject] public MissionStateModel missionStateModel { get; set; }
		[Inject] public JobStateModel jobStateModel { get; set; }

		public override void Execute()
		{
			int numOfStars = jobStateModel.NumOfStars(job);
			bool jobTimeout = jobStateModel.JobTimeout(job);
			// A timed-out job fails even when it earned stars.
			if (jobTimeout || numOfStars == 0)
				missionStateModel.UpdateJobFail(job.id);
			else 
				missionStateModel.UpdateJobSuccess(job.id);
		}
	}
}
