/*
 * Picks one micro event that is unlocked for a level and rank.
 */
using System.Linq;

namespace TabTale.CityGirl
{
    public class MicroEventConfigDataModel : ConfigModel<MicroEventConfigData>
    {
        public MicroEventConfigData SelectMicroEvent(int level, int rank, string preventLocation)
        {
            // Configs at preventLocation are excluded. FirstOrDefault yields null when no config
            // passes both filters.
            return _configs.Where(me => me.location != preventLocation && RestrictionData.IsUnlocked(me.restrictions, level, rank)).SelectRandom(1).FirstOrDefault();
        }
    }
}
