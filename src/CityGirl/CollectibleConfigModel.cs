/*
 * Filters the inherited _configs list of collectible entries by set id or by item ids. Each match
 * is returned as the result of its Clone() call rather than the stored entry, so a clone of
 * another type would appear as null.
 */
using System.Linq;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
    public class CollectibleConfigModel : ConfigModel<CollectibleConfigData>
    {
        public List<CollectibleConfigData> GetSet(string setId)
        {
            return _configs
                .Where(config => config.setId == setId)
                .Select(config => config.Clone() as CollectibleConfigData)
                .ToList();
        }

        /// <summary>
        /// A null itemIds returns clones of every config. Otherwise the result follows _configs
        /// order, not itemIds order, and repeated ids add no duplicates.
        /// </summary>
        public List<CollectibleConfigData> GetItems(List<string> itemIds)
        {
            return itemIds == null
                ? _configs
                    .Select(config => config.Clone() as CollectibleConfigData)
                    .ToList()
                : _configs
                    .Where(config => itemIds.Contains(config.id))
                    .Select(config => config.Clone() as CollectibleConfigData)
                    .ToList();
        }
    }
}
