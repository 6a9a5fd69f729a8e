/*
 * Looks up outfit item configs from the loaded `_configs` list by id, category, target, shop index
 * band and unlock restrictions, and builds per-level maximum style tables. The two level
 * calculations sort items by the minimum level that `rankConfigModel.GetMinLevelOfRestriction`
 * reports. They keep a running best `ratePoints` per target and write a derived total for each
 * level from 1 to `maxLevel`, copying the previous level forward where no new item unlocks.
 * `CalculateMeterStyleMaxScores` stores its results in the three public dictionaries, which stay
 * empty until it runs, while `CalculateMaxStyle` returns a new dictionary. `rankConfigModel` must
 * be injected before either calculation is called.
 */
using System.Collections.Generic;
using System.Linq;


namespace TabTale.CityGirl
{
    public class OutfitItemConfigModel : ConfigModel<OutfitItemConfigData>
    {
        /// <summary>
        /// Keyed by level. `CalculateMeterStyleMaxScores` replaces these three dictionaries with
        /// new ones rather than clearing them, so a reference held from before a call keeps the old
        /// values.
        /// </summary>
        public Dictionary<int, float> maxClothingPartyStyleScores = new Dictionary<int, float>();
        public Dictionary<int, float> maxClothingJobStyleScores = new Dictionary<int, float>();
        public Dictionary<int, float> maxAccessoryStyleScores = new Dictionary<int, float>();

        [Inject]
        public RankConfigModel rankConfigModel { get; set; }

        public OutfitItemConfigData GetItemById(string id)
        {
            // Returns the stored instance or null, the same lookup as `GetConfigById`.
            // `GetItemsOfCategory` instead yields `Clone()` results.
            return _configs.FirstOrDefault(item => item.id == id);
        }

        public IEnumerable<OutfitItemConfigData> GetItemsOfCategory(string categoryId)
        {
            // Matches the argument against `itemProperty.target`, not `categoryId`. The query is
            // lazy, so each enumeration calls `Clone()` again.
            return _configs.Where(config => config.itemProperty.target.CompareTo(categoryId) == 0).Select(config => config.Clone() as OutfitItemConfigData);
        }

        public OutfitItemConfigData GetRandomItemOfTarget(string target, int level, int rank)
        {
            // Only indexes 1001 to 1999 qualify, which is the StreetFashion band without index
            // 1000. `Count()` enumerates the filter once and `SelectRandom` enumerates it again.
            // Null is returned when nothing matches.
            var filteredItems = _configs.Where(config => config.IsOfTarget(target) && RestrictionData.IsUnlocked(config.restrictions, level, rank) && config.index > 1000 && config.index < 2000);
            if (filteredItems.Count() == 0)
            {
                return null;
            }

            var randomItems = filteredItems.SelectRandom(1);
            return randomItems.FirstOrDefault();
        }

        public OutfitItemConfigData GetConfigByItemProperty(ItemPropertyData property)
        {
            // Only `categoryId` and `asset` are compared. Other fields of the property are
            // ignored, and the first match wins.
            return _configs.FirstOrDefault(c => c.itemProperty.categoryId == property.categoryId && c.itemProperty.asset == property.asset);
        }

        public OutfitItemConfigData GetConfigById(string id)
        {
            return _configs.FirstOrDefault(c => c.id == id);
        }

        public IEnumerable<OutfitItemConfigData> GetItemsOfIndexes(int minIndex, int maxIndex)
        {
            // Both bounds are inclusive, unlike the half-open bands in `GetItemsOfShop`.
            return _configs.Where(c => c.index >= minIndex && c.index <= maxIndex);
        }

        public IEnumerable<OutfitItemConfigData> GetItemsOfShop(string shopId)
        {
            // Each shop maps to a 1000-wide index band that includes its lower bound and excludes
            // its upper one. "LaNuit" and "Glam" share 6000 to 6999. An unknown id is logged and
            // gives an empty list, not null.
            switch (shopId)
            {
                case "StreetFashion":
                    return _configs.Where(c => c.index >= 1000 && c.index < 2000);
                case "Sport":
                    return _configs.Where(c => c.index >= 2000 && c.index < 3000);
                case "Boho":
                    return _configs.Where(c => c.index >= 3000 && c.index < 4000);
                case "925":
                    return _configs.Where(c => c.index >= 4000 && c.index < 5000);
                case "TheCarpet":
                    return _configs.Where(c => c.index >= 5000 && c.index < 6000);
                case "LaNuit":
                case "Glam":
                    return _configs.Where(c => c.index >= 6000 && c.index < 7000);
                default:
                    Logger.LogError(_loggerModule, "GetItemsOfShop, rewacalled with illegal shop id=" + shopId + ". Returning empty list");
                    return new List<OutfitItemConfigData>();
            }
        }

        public void CalculateMeterStyleMaxScores(int maxLevel, float clothingFormulaFactor = 1.0f)
        {
            // If an item's minimum level is above `maxLevel`, later writes through the indexer add
            // keys beyond `maxLevel`.
            maxClothingPartyStyleScores = Enumerable.Range(1, maxLevel).ToDictionary(level => level, level => 0.0f);
            maxClothingJobStyleScores = Enumerable.Range(1, maxLevel).ToDictionary(level => level, level => 0.0f);
            maxAccessoryStyleScores = Enumerable.Range(1, maxLevel).ToDictionary(level => level, level => 0.0f);

            // Best `ratePoints` seen so far for each target. "Feet", "Torso", "Legs", "Body" and
            // every accessory category must be keys here, or the lookups below throw
            // `KeyNotFoundException`.
            var maxTargetRatePoints = CategoryConfigData.outfitTargets.ToDictionary(target => target, target => 0);
            var lastLevel = 1;

            // Ascending minimum level, so the items processed before a given item never unlock
            // later than it.
            foreach (var config in _configs.OrderBy(config => rankConfigModel.GetMinLevelOfRestriction(config.restrictions)))
            {
                if (!maxTargetRatePoints.ContainsKey(config.itemProperty.target))
                {
                    Logger.LogError("Found outfit item id=\"" + config.id + "\" with illegal target \"" + config.itemProperty.target + "\" - Please fix this!");
                    continue;
                }

                var lw_minlevel = rankConfigModel.GetMinLevelOfRestriction(config.restrictions);
                var first = true;
                // Runs only when this item unlocks above `lastLevel`. The gap levels are then
                // filled from the maxima of items already seen. Example: with `lastLevel` 3 and a
                // minimum level of 6, level 3 is computed, levels 4 and 5 copy it, and `lastLevel`
                // ends at 6.
                for (; lastLevel < lw_minlevel; lastLevel++)
                {
                    if (first)
                    {
                        // Accessory score is the sum of the category bests plus `(1 - 0.5*(n-1))`
                        // times the largest best, where `n` counts positive bests. Example: bests
                        // 4, 2, 0 give sum 6, `n` 2 and correction 0.5, so 6 + 1 = 7. With one
                        // best of 5 the result is 10, and with `n` 4 the correction is negative.
                        float lw_freqsum = CategoryConfigData.accessoryCategories.Sum(target => maxTargetRatePoints[target]);
                        var lw_maxfreq = CategoryConfigData.accessoryCategories.Max(target => maxTargetRatePoints[target]);
                        var lw_numfreq = CategoryConfigData.accessoryCategories.Count(target => maxTargetRatePoints[target] > 0);
                        if (lw_numfreq > 0)
                        {
                            var correction = 1.0f - ((lw_numfreq - 1) * 0.5f);
                            lw_freqsum += correction * lw_maxfreq;
                        }
                        maxAccessoryStyleScores[lastLevel] = lw_freqsum;

                        // Feet plus whichever is larger of Torso+Legs or Body, with ties going to
                        // Torso+Legs, divided by the number of positive slots used. Example: Feet
                        // 3, Torso 2, Legs 4, Body 5 gives 9/3 = 3.0. With Body 7 it gives 10/2 =
                        // 5.0.
                        var clothingScore = maxTargetRatePoints["Feet"];
                        var numItemsTaken = clothingScore > 0 ? 1 : 0;
                        var body = 0;
                        body = maxTargetRatePoints["Torso"] + maxTargetRatePoints["Legs"];
                        if (body >= maxTargetRatePoints["Body"])
                        {
                            clothingScore += body;
                            if (maxTargetRatePoints["Torso"] > 0) numItemsTaken++;
                            if (maxTargetRatePoints["Legs"] > 0) numItemsTaken++;
                        }
                        else
                        {
                            clothingScore += maxTargetRatePoints["Body"];
                            numItemsTaken++;
                        }

                        maxClothingPartyStyleScores[lastLevel] = numItemsTaken > 0 ? (float)clothingScore / numItemsTaken : 0.0f;
                        // The job score is the party score scaled by `clothingFormulaFactor`,
                        // which defaults to 1.
                        maxClothingJobStyleScores[lastLevel] = (clothingFormulaFactor * maxClothingPartyStyleScores[lastLevel]);
                        first = false;
                    }
                    else
                    {
                        maxClothingPartyStyleScores[lastLevel] = maxClothingPartyStyleScores[lastLevel - 1];
                        maxClothingJobStyleScores[lastLevel] = maxClothingJobStyleScores[lastLevel - 1];
                        maxAccessoryStyleScores[lastLevel] = maxAccessoryStyleScores[lastLevel - 1];
                    }
                }

                // This update comes after the gap fill, so an item's points count only from its
                // own minimum level upward.
                if (config.ratePoints > maxTargetRatePoints[config.itemProperty.target])
                {
                    maxTargetRatePoints[config.itemProperty.target] = config.ratePoints;
                }
            }

            // Final snapshot at the highest minimum level seen, or 1 when no item passed. It
            // repeats the in-loop formulas, so any change to them has to be made in both places.
            float s_freqsum = CategoryConfigData.accessoryCategories.Sum(target => maxTargetRatePoints[target]);
            var s_maxfreq = CategoryConfigData.accessoryCategories.Max(target => maxTargetRatePoints[target]);
            var s_numfreq = CategoryConfigData.accessoryCategories.Count(target => maxTargetRatePoints[target] > 0);
            if (s_numfreq > 0)
            {
                var correction = 1.0f - ((s_numfreq - 1) * 0.5f);
                s_freqsum += correction * s_maxfreq;
            }
            maxAccessoryStyleScores[lastLevel] = s_freqsum;

            var score = maxTargetRatePoints["Feet"];
            var taken = score > 0 ? 1 : 0;
            var sum = 0;
            sum = maxTargetRatePoints["Torso"] + maxTargetRatePoints["Legs"];
            if (sum >= maxTargetRatePoints["Body"])
            {
                score += sum;
                if (maxTargetRatePoints["Torso"] > 0) taken++;
                if (maxTargetRatePoints["Legs"] > 0) taken++;
            }
            else
            {
                score += maxTargetRatePoints["Body"];
                taken++;
            }

            maxClothingPartyStyleScores[lastLevel] = taken > 0 ? (float)score / taken : 0.0f;
            maxClothingJobStyleScores[lastLevel] = (clothingFormulaFactor * maxClothingPartyStyleScores[lastLevel]);

            // Levels above the last unlock level keep the final maxima up to `maxLevel`.
            for (var level = lastLevel + 1; level <= maxLevel; level++)
            {
                maxClothingPartyStyleScores[level] = maxClothingPartyStyleScores[level - 1];
                maxClothingJobStyleScores[level] = maxClothingJobStyleScores[level - 1];
                maxAccessoryStyleScores[level] = maxAccessoryStyleScores[level - 1];
            }
        }

        /// <summary>
        /// Uses the same level walk as `CalculateMeterStyleMaxScores` but returns a new dictionary
        /// and leaves the public fields untouched. The per-level value is the sum of bests over
        /// `simpleTargets` plus the larger of Torso+Legs or Body, with no averaging.
        /// </summary>
        public Dictionary<int, int> CalculateMaxStyle(int maxLevel)
        {
            Dictionary<int, int> maxStyles = Enumerable.Range(1, maxLevel).ToDictionary(level => level, level => 0);
            Dictionary<string, int> maxTargetStyles = CategoryConfigData.outfitTargets.ToDictionary(target => target, target => 0);
            var lastLevel = 1;

            foreach (var config in _configs.OrderBy(config => rankConfigModel.GetMinLevelOfRestriction(config.restrictions)))
            {
                if (!maxTargetStyles.ContainsKey(config.itemProperty.target))
                {
                    Logger.LogError("Fouund outfit item id=\"" + config.id + "\" with illegal target \"" + config.itemProperty.target + "\" - Please fix this!");
                    continue;
                }

                var lw_minlevel = rankConfigModel.GetMinLevelOfRestriction(config.restrictions);
                var first = true;
                for (; lastLevel < lw_minlevel; lastLevel++)
                {
                    if (first)
                    {
                        var sumBigTargets = CategoryConfigData.simpleTargets.Sum(target => maxTargetStyles[target]);
                        var accessoryScore = maxTargetStyles["Torso"] + maxTargetStyles["Legs"];
                        // Example: simple-target bests summing to 7, Torso 2, Legs 4 and Body 5
                        // give 7 + 6 = 13.
                        sumBigTargets += (accessoryScore < maxTargetStyles["Body"]) ? maxTargetStyles["Body"] : accessoryScore;
                        maxStyles[lastLevel] = sumBigTargets;
                        first = false;
                    }
                    else
                    {
                        maxStyles[lastLevel] = maxStyles[lastLevel - 1];
                    }
                }

                if (config.ratePoints > maxTargetStyles[config.itemProperty.target])
                {
                    maxTargetStyles[config.itemProperty.target] = config.ratePoints;
                }
            }

            {
                var sumBigTargets = CategoryConfigData.simpleTargets.Sum(target => maxTargetStyles[target]);
                var accessoryScore = maxTargetStyles["Torso"] + maxTargetStyles["Legs"];
                sumBigTargets += (accessoryScore < maxTargetStyles["Body"]) ? maxTargetStyles["Body"] : accessoryScore;
                maxStyles[lastLevel] = sumBigTargets;
            }

            for (var level = lastLevel + 1; level <= maxLevel; level++)
            {
                maxStyles[level] = maxStyles[level - 1];
            }

            return maxStyles;
        }

        public int CalculateOutfitRating(List<ItemPropertyData> items)
        {
            // Each config is counted once if its `itemProperty` is found in `items` under the
            // default equality comparer. Duplicates in `items` therefore add nothing, but two
            // configs with equal properties both count.
            return _configs.Where(config => items.Contains(config.itemProperty)).Sum(config => config.ratePoints);
        }

        public int CountNewUnlockedItemsByLevel(int level)
        {
            // Counts the same configs that `GetNewLevelUnlockedItems` yields for this level.
            return _configs.Count(config => RestrictionData.IsUnlockedNowByLevel(config.restrictions, level));
        }

        public int CountNewUnlockedItemsByRank(int rank)
        {
            // Counts the same configs that `GetNewRankUnlockedItems` yields for this rank.
            return _configs.Count(config => RestrictionData.IsUnlockedNowByRank(config.restrictions, rank));
        }

        public IEnumerable<OutfitItemConfigData> GetNewLevelUnlockedItems(int level)
        {
            // Lazy query, so `_configs` is filtered again each time the result is enumerated.
            return _configs.Where(config => RestrictionData.IsUnlockedNowByLevel(config.restrictions, level));
        }

        public IEnumerable<OutfitItemConfigData> GetNewRankUnlockedItems(int rank)
        {
            return _configs.Where(config => RestrictionData.IsUnlockedNowByRank(config.restrictions, rank));
        }

        public List<string> GetAvailableItemsSubset(List<string> itemIds, int level, int rank)
        {
            if (itemIds == null)
                return null;
            // Keeps ids that exist in `_configs` and pass the level and rank restrictions. Output
            // follows `_configs` order rather than `itemIds` order, and a duplicated id in
            // `itemIds` appears only once. A null input returns null rather than an empty list.
            var lw_result = _configs.Where(config => itemIds.Contains(config.id) && RestrictionData.IsUnlocked(config.restrictions, level, rank)).Select(config => config.id).ToList();
            return lw_result;
        }
    }
}
