/*
 * Grants the rewards for extending a job by handing them to the pickup-reward flow, from a screen
 * origin toward a HUD element.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector.api;

namespace TabTale.CityGirl
{
	public class ExtendJobCommand : BasePurchaseCommand
	{
		[Inject]
		public string jobId { get;set; }

		[Inject]
		public Vector3 rewardOrigin { get;set; }

		[Inject]
		public HudPropertyView target { get;set; }

		[Inject]
		public JobStateModel jobStateModel { get;set; }

		[Inject]
		public MissionStateModel missionStateModel { get;set; }

		[Inject]
		public GivePickupRewardsSignal givePickupRewardsSignal { get; set; }


		public override void Execute()
		{
			// Rewards are read from JobStateModel, and the origin and target view come from
			// ExtendJobRequestSignal's payload.
			PickupRewardData data 		= new PickupRewardData (jobStateModel.GetExtendedJobRewards (), rewardOrigin, true);
			data.target = target;
			givePickupRewardsSignal.Dispatch (data);
		}
	}
}
