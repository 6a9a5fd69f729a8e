/*
 * Handles an energy purchase in three steps. It deducts the injected costs, plays the purchase
 * sound, and then grants energyDelta as a single energy reward through a pickup. The pickup starts
 * at origin on targetCanvas.
 */
using RewardTypes = TabTale.CityGirl.RewardType;
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

namespace TabTale.CityGirl
{
	class StoreBuyEnergyCommand : BasePurchaseCommand
	{
		[Inject]
		public Vector3 origin { get; set; }
		
		[Inject]
		public Canvas targetCanvas { get; set; }

		[Inject]
		public List<CostData> costs { get; set; }
		
		[Inject]
		public int energyDelta { get; set; }
		
		[Inject]
		public PlayerStateModel playerStateModel { get; set; }
		
		[Inject]
		public ResourceSaleConfigModel resourceSaleConfigModel { get; set; }
		
		[Inject]
		public GivePickupRewardsSignal givePickupRewardsSignal { get; set; }


		public override void Execute()
		{
			// spend
			currencyStateModel.DecreaseCosts(costs);

			PlayPurchaseSound(true);

			// earn: the energy is granted once, as the pickup dispatched from origin on
			// targetCanvas (credited when collected, as StoreBuyCashCommand's cash).
			RewardItemData rewardItem = new RewardItemData();
			rewardItem.type = RewardTypes.Energy;
			// energyDelta is passed through unchanged, so a delta of 10 gives a reward value of
			// 10; extraInfo is left unset.
			rewardItem.value = energyDelta;
			
			givePickupRewardsSignal.Dispatch(new PickupRewardData(new List<RewardItemData>{rewardItem}, origin, true, targetCanvas) );

		}
		
	}
    
}
