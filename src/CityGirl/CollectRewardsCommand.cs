/*
 * Applies a list of injected rewards to the player's state models, one reward at a time in list
 * order. Execute walks the list and CollectReward picks the model call by each reward's type,
 * passing on its value. The extraInfo text plays a different role per type: an energy display
 * flag, a job id, or an outfit config id. An unknown type is logged and skipped, and the remaining
 * rewards are still collected.
 */
using RewardTypes = TabTale.CityGirl.RewardType;
using JobTypes = TabTale.CityGirl.CareerType;
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	class CollectRewardsCommand : Command
	{
		[Inject]
		public IList<RewardItemData> rewards { get; set; }
		
		[Inject]
		public PlayerStateModel playerStateModel { get; set; }
		
		[Inject]
		public CurrencyStateModel currencyStateModel { get; set; }

		[Inject]
		public LevelConfigModel levelConfigModel { get; set; }
		
		[Inject]
		public CollectibleStateModel collectibleStateModel { get; set; }
		
		[Inject]
		public JobStateModel jobStateModel { get; set; }

		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		[Inject]
		public OutfitItemConfigModel outfitItemConfigModel { get; set; }
		
		public override void Execute()
		{
			foreach (RewardItemData rewardItem in rewards)
				CollectReward(rewardItem);
		}

		/// <summary>
		/// Each case hands reward.value to a single model call, so the effect of one reward depends
		/// only on its type.
		/// </summary>
		protected void CollectReward(RewardItemData reward)
		{
			switch(reward.type)
			{
				case RewardTypes.Cash:
					currencyStateModel.IncreaseCash(reward.value);
					break;
				case RewardTypes.Diamonds:
					currencyStateModel.IncreaseDiamonds(reward.value);
					break;
				case RewardTypes.Energy:
					bool energyDisplayEnabled;
					// extraInfo is parsed as a boolean, ignoring case, so "True" turns the display
					// on, while null, empty or any other text such as "yes" turns it off.
					playerStateModel.GiveEnergy(reward.value, bool.TryParse(reward.extraInfo, out energyDisplayEnabled) ? energyDisplayEnabled : false);
					break;				
				case RewardTypes.XP:
					playerStateModel.GiveXp(reward.value);
					break;
				case RewardTypes.Followers:
					playerStateModel.AddFollowers(reward.value);
					break;
				case RewardTypes.CollectibleItems:
					// Needs at least one collectible id; only the first is used, with value as the
					// amount added.
					collectibleStateModel.AddCollectible(reward.collectibleIds[0], reward.value);
					break;
				case RewardTypes.JobPoints:
					// Here extraInfo names the job that receives value progress points.
					jobStateModel.AddProgressToJob(reward.extraInfo, reward.value);
					break;
				case RewardTypes.CareerPointsFilm:
					jobStateModel.GiveCareerPoints(JobTypes.Film, reward.value);
					break;
				case RewardTypes.CareerPointsFashion:
					jobStateModel.GiveCareerPoints(JobTypes.Fashion, reward.value);
					break;
				case RewardTypes.CareerPointsMedia:
					jobStateModel.GiveCareerPoints(JobTypes.Media, reward.value);
					break;
				case RewardTypes.CareerPointsMusic:
					jobStateModel.GiveCareerPoints(JobTypes.Music, reward.value);
					break;
				case RewardTypes.Time:
					jobStateModel.ExtendTimer(reward.value);
					break;
				case RewardTypes.DressItem:
					// extraInfo holds the outfit config id; the item is added with two empty
					// strings as its remaining arguments.
					OutfitItemConfigData item = outfitItemConfigModel.GetConfigById(reward.extraInfo);
					inventoryStateModel.AddItemToInventory(item, string.Empty, string.Empty);
					break;
				default:
					Logger.LogError("CollectRewardCommand:CollectReward", "unknown reward type");
					break;
			}
		}
	}
}
