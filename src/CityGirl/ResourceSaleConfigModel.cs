/*
 * Lists resource sales of one type as cloned entries sorted by their index field; the Fitness and
 * Education helpers pass fixed type strings.
 */
using System.Linq;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
    public class ResourceSaleConfigModel : ConfigModel<ResourceSaleConfigData>
    {
        /// <summary>
        /// The string must equal config.type exactly, because == on strings is case-sensitive.
        /// </summary>
        public List<ResourceSaleConfigData> GetFitnessSales()
        {
            return GetSalesOfType("Fitness");
        }

        public List<ResourceSaleConfigData> GetEducationSales()
        {
            return GetSalesOfType("Education");
        }

        /// <summary>
        /// Configs are cloned before sorting, so ordering by index reads the clones' values.
        /// </summary>
        public List<ResourceSaleConfigData> GetSalesOfType(string type)
        {
            return IEnumerableExtensions.OrderBy(
                    _configs
                        .Where(config => config.type == type)
                        .Select(config => config.Clone() as ResourceSaleConfigData),
                    config => config.index)
                .ToList();
        }
    }
}
