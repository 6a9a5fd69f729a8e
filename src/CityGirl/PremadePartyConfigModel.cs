/*
 * Holds premade party configs and selects the ones unlocked at a given level.
 */
namespace TabTale.CityGirl
{
	using System.Collections.Generic;

	using System.Linq;


	public class PremadePartyConfigModel: ConfigModel<PremadePartyConfigData> {

		public PremadePartyConfigModel() {
		}

		public List<PremadePartyConfigData> GetAllAvailableData (int level)
		{
			// Includes configs whose minLevel equals the level and returns a new list.
			return _configs.Where(p => p.minLevel <= level).ToList();
		}
	}
}
