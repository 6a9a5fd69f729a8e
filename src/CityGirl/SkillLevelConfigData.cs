/*
 * Holds one skill_level_config row linking a level to a progress bar size and a cash multiplier
 * factor, with table name, id and local flag exposed through IConfigData.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class SkillLevelConfigData : IConfigData
    {
        public string id;
        public bool isLocal;
        public int index;
        public int level;
        public int progressBarSize;
        public int cashMultiplierFactor;

        public string GetTableName()
        {
            return "skill_level_config";
        }

        public string GetId()
        {
            return id;
        }

        public bool IsLocal()
        {
            return isLocal;
        }

        /// <summary>
        /// Returns fixed text, so log lines don't tell rows apart.
        /// </summary>
        public string ToLogString()
        {
            return "SkillLevelConfigData";
        }

        /// <summary>
        /// All six fields are value types or strings, so the copy is independent.
        /// </summary>
        public IConfigData Clone()
        {
            var clone = new SkillLevelConfigData();
            clone.id = id;
            clone.isLocal = isLocal;
            clone.index = index;
            clone.level = level;
            clone.cashMultiplierFactor = cashMultiplierFactor;
            clone.progressBarSize = progressBarSize;
            return clone;
        }
    }
}
