/*
 * Selects event feature configs whose type string matches exactly.
 */
using System.Linq;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
    public class EventFeatureConfigModel : ConfigModel<EventFeatureConfigData>
    {
        /// <summary>
        /// The lazy query yields the stored entries themselves and re-runs on each enumeration.
        /// </summary>
        public IEnumerable<EventFeatureConfigData> GetFeaturesOfType(string type)
        {
            return _configs.Where(config => config.type == type);
        }
    }
}
