/*
 * Looks up per-level configuration by a 1-based index and returns copies; a level's starting XP is
 * read from the previous level's xpToNext.
 */
using System.Linq;

namespace TabTale.CityGirl
{
    public class LevelConfigModel : ConfigModel<LevelConfigData>
    {
        protected override bool ValidateInit()
        {
            return true;
        }

        public LevelConfigData GetLevelConfig(int level)
        {
            // A level of zero or below falls back to the config with index 1.
            if (level < 1)
            {
                return _configs.FirstOrDefault(config => config.index == 1).Clone() as LevelConfigData;
            }

            return _configs.FirstOrDefault(config => config.index == level).Clone() as LevelConfigData;
        }

        public int GetLevelStartXp(int level)
        {
            if (level == 1)
            {
                return 0;
            }
            // Level n starts at level n-1's xpToNext, so level 3 starts at level 2's value; level
            // 1, or a level with no previous config, starts at 0.
            var previousLevel = _configs.FirstOrDefault(config => config.index == level - 1);
            return previousLevel != null ? previousLevel.xpToNext : 0;
        }

        public int GetMaxLevel()
        {
            return _configs.Max(config => config.index);
        }
    }
}
