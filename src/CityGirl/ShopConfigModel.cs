/*
 * Finds shop configs that become unlocked at exactly the given level.
 */
using System.Linq;

namespace TabTale.CityGirl
{
    public class ShopConfigModel : ConfigModel<ShopConfigData>
    {
        /// <summary>
        /// Uses the same predicate as GetNewLevelUnlockedItems, so for equal level it equals that
        /// sequence's length.
        /// </summary>
        public int CountNewUnlockedItemsByLevel(int level)
        {
            return _configs.Count(config => RestrictionData.IsUnlockedNowByLevel(config.restrictions, level));
        }

        /// <summary>
        /// Returns the stored entries, not clones, lazily.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ShopConfigData> GetNewLevelUnlockedItems(int level)
        {
            return _configs.Where(config => RestrictionData.IsUnlockedNowByLevel(config.restrictions, level));
        }
    }
}
