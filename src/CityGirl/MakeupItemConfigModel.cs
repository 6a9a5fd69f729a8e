/*
 * Looks up makeup item configs by target, item property, category and unlock state, and derives
 * the maximum makeup style score for each level. CalculateMeterStyleMaxScores walks the items of
 * rated categories in unlock-level order and tracks the best ratePoints seen per target. It writes
 * its results into the public maxMakeupStyleScores dictionary, which stays empty until that method
 * runs. That method needs rankConfigModel injected first so it can resolve unlock levels.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	public class MakeupItemConfigModel : ConfigModel<MakeupItemConfigData>
	{
		#region public data
		/// <summary>
		/// Maps each level to the average of the best ratePoints per rated target unlocked by that
		/// level; CalculateMeterStyleMaxScores replaces it wholesale.
		/// </summary>
		public Dictionary<int, float> maxMakeupStyleScores = new Dictionary<int, float>();
		#endregion

		
		[Inject] public RankConfigModel rankConfigModel { get; set; }
		
		#region public methods
		public IEnumerable<MakeupItemConfigData> GetItemsOfCategory(string categoryId)
		{
			return _configs.Where (c => c.itemProperty.target == categoryId)
				.Select (c => c.Clone () as MakeupItemConfigData).OrderBy (c => c.index);
		}

		public MakeupItemConfigData GetConfigByItemProperty(ItemPropertyData property)
		{
			// Returns the stored instance rather than a Clone, or null when nothing matches.
			return _configs.FirstOrDefault (c => c.itemProperty.Equals (property));
		}

		public MakeupItemConfigData GetItemByProperties(ItemPropertyData itemProperty)
		{
			foreach(MakeupItemConfigData itemConfigData in _configs)
			{
                // Hair items are matched with the second Equals argument set to true and all
                // others with false; the first match in _configs order wins.
                if (itemConfigData.itemProperty.categoryId == CategoryId.Hair.ToString()) 
                {
                    if (itemConfigData.itemProperty.Equals(itemProperty, true))
                    {
                        return itemConfigData.Clone() as MakeupItemConfigData;
                    }
                }
                else if (itemConfigData.itemProperty.Equals(itemProperty, false))
                {
                    return itemConfigData.Clone() as MakeupItemConfigData;
                }
			}
			
			// A missing match is logged and returned as null, so callers must check the result.
			Logger.LogError(_loggerModule, "GetItemByProperties: Request for config data with illegal item property: " + itemProperty.ToLogString());
			return null;
		}
		
		public MakeupItemConfigData GetRandomItemOfCategory(string categoryId, int level, int rank)
		{
			IEnumerable<MakeupItemConfigData> list = _configs.Where (config => config.IsOfCtegory(categoryId)
            && RestrictionData.IsUnlocked(config.restrictions, level, rank));
            
            // Null when no item of the category is unlocked at this level and rank; the pick is
            // not passed through Clone.
            MakeupItemConfigData selectedItem = list.SelectRandom(1).FirstOrDefault<MakeupItemConfigData>();
            return selectedItem;
		}

        public int CountNewUnlockedItemsByLevel(int level)
        {
            return _configs.Count(config => RestrictionData.IsUnlockedNowByLevel(config.restrictions, level));
		}
		
		public int CountNewUnlockedItemsByRank(int rank)
		{
			return _configs.Count(config => RestrictionData.IsUnlockedNowByRank(config.restrictions, rank));
		}
		
		public IEnumerable<MakeupItemConfigData> GetNewLevelUnlockedItems(int level)
		{
            return _configs.Where(config => RestrictionData.IsUnlockedNowByLevel(config.restrictions, level));
		}
		
		public IEnumerable<MakeupItemConfigData> GetNewRankUnlockedItems(int rank)
        {
            return _configs.Where(config => RestrictionData.IsUnlockedNowByRank(config.restrictions, rank));
		}

		public void CalculateMeterStyleMaxScores(int maxLevel)
		{
			// Seeds every level from 1 to maxLevel with 0, and every rated target with 0 points,
			// before the walk.
			maxMakeupStyleScores = Enumerable.Range(1, maxLevel).ToDictionary(level => level, level => 0f);
			Dictionary<string, int> maxTargetRatePoints = CategoryConfigData.makeupRatedCategories.ToDictionary(target => target, target => 0);
			
			var level = 1;
			var levelMax = 0f;
			var unlockedItemsCount = 0;
			
			var makeupItems = _configs.Where(config => CategoryConfigData.makeupRatedCategories.Contains(config.itemProperty.target)).OrderBy(config => rankConfigModel.GetMinLevelOfRestriction(config.restrictions));
			foreach (var item in makeupItems)
			{
				if (!maxTargetRatePoints.ContainsKey(item.itemProperty.target))
				{
					Logger.LogError("Found makeup item id=\"" + item.id + "\" with illegal target \"" + item.itemProperty.target + "\" - Please fix this!");
					continue;
				}
				
				var unlockLevel = rankConfigModel.GetMinLevelOfRestriction(item.restrictions);
				var isFirstItem = true;
				// Before counting this item, this fills each level below its unlock level: the
				// first such level gets the current per-target average, and later ones copy the
				// previous level. Example: targets A and B, with item A (level 1, 10 points) then
				// item B (level 3, 6 points). Reaching B writes level 1 = 10 / 1 and level 2 = 10,
				// then stops at level 3.
				for (; level < unlockLevel; level++)
				{
					if (isFirstItem)
					{
						levelMax = CategoryConfigData.makeupRatedCategories.Sum(target => maxTargetRatePoints[target]);
						unlockedItemsCount = CategoryConfigData.makeupRatedCategories.Count(target => maxTargetRatePoints[target] > 0);
						maxMakeupStyleScores[level] = levelMax / unlockedItemsCount;
						isFirstItem = false;
					}
					else
					{
						maxMakeupStyleScores[level] = maxMakeupStyleScores[level - 1];
					}
				}
				
				if (item.ratePoints > maxTargetRatePoints[item.itemProperty.target])
				{
					maxTargetRatePoints[item.itemProperty.target] = item.ratePoints;
				}
			}
			
			// Level now sits at the last item's unlock level and gets the final average, which is
			// (10 + 6) / 2 = 8 in the example. The later levels up to maxLevel copy it.
			levelMax = CategoryConfigData.makeupRatedCategories.Sum(target => maxTargetRatePoints[target]);
			unlockedItemsCount = CategoryConfigData.makeupRatedCategories.Count(target => maxTargetRatePoints[target] > 0);
			maxMakeupStyleScores[level] = levelMax / unlockedItemsCount;
			
			while ((level += 1) <= maxLevel)
			{
				maxMakeupStyleScores[level] = maxMakeupStyleScores[level - 1];
			}
		}
		#endregion
	}
}
