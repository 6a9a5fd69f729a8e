using System.Collections.Generic;
using DeltaDNA;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Puts the game's costs and rewards into DeltaDNA products: currencies and points as virtual
	/// currencies (diamonds are PREMIUM, the rest GRIND), dress items and collectibles as items.
	/// </summary>
	public static class DeltaDNAProductExtensions
	{
		public static Product AddCosts(this Product product, IEnumerable<CostData> costs)
		{
			foreach (CostData cost in costs)
			{
				product.AddVirtualCurrency(cost.type, CurrencyType(cost.type), cost.value);
			}
			return product;
		}

		public static Product AddRewards(this Product product, IEnumerable<RewardItemData> rewards)
		{
			foreach (RewardItemData reward in rewards)
			{
				switch (reward.type)
				{
					case RewardType.DressItem:
						// extraInfo holds the outfit item's config id.
						product.AddItem(reward.extraInfo ?? reward.type, reward.type, reward.value);
						break;
					case RewardType.CollectibleItems:
					case RewardType.CollectibleSets:
						if (reward.collectibleIds == null || reward.collectibleIds.Length == 0)
						{
							product.AddItem(reward.type, reward.type, reward.value);
							break;
						}
						foreach (string id in reward.collectibleIds)
						{
							product.AddItem(id, reward.type, reward.value);
						}
						break;
					default:
						product.AddVirtualCurrency(reward.type, CurrencyType(reward.type), reward.value);
						break;
				}
			}
			return product;
		}

		private static string CurrencyType(string name)
		{
			return name == RewardType.Diamonds ? "PREMIUM" : "GRIND";
		}
	}
}
