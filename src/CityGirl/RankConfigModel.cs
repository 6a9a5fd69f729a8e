/*
 * Serves rank configurations by index as clones, falling back to rank 1 for unknown indexes. It
 * also works out the follower gap to the next rank and the minimum level implied by a restriction
 * list. GetFollowersDeltaForNextRank combines GetRankConfig and GetNextRankConfig, and GetMaxRank
 * bounds the next-rank lookup.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
    public class RankConfigModel : ConfigModel<RankConfigData>
    {
        public RankConfigData GetRankConfig(int index)
        {
            RankConfigData result = _configs.FirstOrDefault(config => config.index == index);

            // An unknown index falls back to rank 1; null is returned only when rank 1 is missing
            // as well.
            if ( result == null )
            {
                result = _configs.FirstOrDefault(config => config.index == 1 );
            }

			if ( result == null )
			{
				return null;
			}

    		var clone = result.Clone() as RankConfigData;
			
			return clone;
        }

        public RankConfigData GetNextRankConfig(int index)
        {
            // At or above the highest index there is no next rank; a gap in the index sequence is
            // caught separately by the lookup below.
            if ( index >= GetMaxRank() )
            {
                Logger.LogWarning(_loggerModule, "GetNextRankConfig: max rank reached");
                return null;
            }

            RankConfigData result = _configs.FirstOrDefault(config => config.index == index + 1 );
            if ( result == null )
            {
                Logger.LogWarning(_loggerModule, "GetNextRankConfig: no config found for rank " + ( index + 1 ) );
                return null;
            }

    		var clone = result.Clone() as RankConfigData;
			
			return clone;
        }

        public int GetFollowersDeltaForNextRank( int index )
        {
            RankConfigData current = GetRankConfig(index);
            RankConfigData next = GetNextRankConfig(index);
            // -1 means there is no current or next config. Otherwise, for example, ranks needing
            // 100 and 250 followers give 150. An unknown index is measured from rank 1's followers
            // because of GetRankConfig's fallback.
            if ( current == null || next == null )
            {
                return -1;
            }

            return next.followers - current.followers;
        }

        public int GetMinLevelOfRestriction(List<RestrictionData> restrictions)
        {
            int level = RestrictionData.GetLevel(restrictions);
            // A level of 0 from the restrictions is treated as level 1.
            level = level != 0 ? level : 1;
            return level;
        }

        public int GetMaxRank()
        {
            // LINQ's Max throws on an empty sequence, so this needs at least one config loaded.
            return _configs.Max(config => config.index);
        }
    }
}
