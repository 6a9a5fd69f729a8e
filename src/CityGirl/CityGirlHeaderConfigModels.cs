/*
 * Wraps the shared _configs list of ConfigModel<T> in typed lookups: store-filtered IAP products,
 * probability or threshold picks from selection pools, skill and skill-level queries, level-gated
 * unlocks and downloads for NPCs and scenes, and index or trigger lookups for jobs, missions and
 * tutorials. Most queries are LINQ over _configs. IAP products and buyable skills come back as
 * Clone copies, while the other lookups return the stored objects or lazy sequences that re-run on
 * each enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class IAPProductsConfigModel : ConfigModel<IAPProductConfigData>
    {
        public List<IAPProductConfigData> GetIAPProducts()
        {
            // Every platform other than Android, the editor included, is treated as "Apple".
            var store = Application.platform == RuntimePlatform.Android ? "Google" : "Apple";
                
            // Filtering runs before Clone, so only matching entries are copied. Entries with an
            // empty iapId are dropped, and callers get copies they can change without touching
            // _configs.
            return _configs
                .Where(config => config.store == store && !string.IsNullOrEmpty(config.iapId))
                .Select(config => config.Clone() as IAPProductConfigData)
                .OrderBy(config => config.index)
                .ToList();
        }

        public IAPProductConfigData GetItemByIAPId(string iapId)
        {
            // Rebuilds and clones the whole product list on each call. Returns null when no
            // product on the current store has this iapId.
            return GetIAPProducts().FirstOrDefault(item => item.iapId == iapId);
        }
    }

    public class SelectionPoolConfigModel : ConfigModel<SelectionPoolConfigData>
    {
        public SelectionPoolConfigData SelectByProbability(string id, bool logNullAsError = true)
        {
            // The pick is made on the object GetConfig returns, and that same object is returned,
            // so the caller reads the chosen item from it. A null result skips the pick.
            var config = GetConfig(id, logNullAsError);
            config?.SelectItemByProbability();
            return config;
        }

        public SelectionPoolConfigData SelectByPassedThreshold(string id, int value, bool logNullAsError = true)
        {
            var config = GetConfig(id, logNullAsError);
            config?.SelectItemByPassedThreshold(value);
            return config;
        }
    }

    public class SkillConfigModel : ConfigModel<SkillConfigData>
    {
        public List<string> GetSkillTypes()
        {
            // Distinct keeps the order in which types first appear.
            return _configs.Select(config => config.type).Distinct().ToList();
        }

        public List<SkillConfigData> GetBuyableSkills(SkillStateData skillsState)
        {            
            var buyableSkills = new List<SkillConfigData>();
            // The skills of the player's state, as their configs (copies) carrying the player's level, in the configs' order.
            foreach (var config in _configs.OrderBy(config => config.index))
            {
                // Configs with no matching entry in the player's state are left out.
                var skill = skillsState.skills.FirstOrDefault(s => s.id == config.id);
                if (skill == null) continue;
                var copy = config.Clone() as SkillConfigData;
                copy.level = skill.level;
                buyableSkills.Add(copy);
            }
            return buyableSkills;
        }

        public int GetMaxLevelOfSkill(string type)
        {
            // Max throws InvalidOperationException when no config has this type.
            return _configs.Where(config => config.type == type).Max(config => config.level);
        }
    }

    public class SkillLevelConfigModel : ConfigModel<SkillLevelConfigData>
    {
        public int GetMaxSkillLevel()
        {
            // Throws InvalidOperationException if _configs is empty.
            return _configs.Max(config => config.level);
        }

        public SkillLevelConfigData GetData(int level)
        {
            // The id is built from the level, so level 3 looks up "skillLevel3".
            return GetConfig("skillLevel"+level);
        }
    }

    public class NpcConfigModel : ConfigModel<NpcConfigData>
    {
        public IEnumerable<NpcConfigData> GetDownloadItemsByLevel(int level)
        {
            // Lazy, and it includes every NPC due at or below this level, not only those new at
            // it.
            return _configs.Where(item => item.downloadAtLevel <= level);
        }
    }

    public class SceneConfigModel : ConfigModel<SceneConfigData>
    {
        public int CountNewUnlockedItemsByLevel(int level, bool includeShops = true, bool includeMapBuildings = true, bool getOthers = true)
        {
            return GetNewLevelUnlockedItems(level, includeShops, includeMapBuildings, getOthers).Count();
        }

        public IEnumerable<SceneConfigData> GetNewLevelUnlockedItems(int level, bool getShops = true, bool getOnMap = true, bool getOthers = true)
        {
            // The filters combine. For example, with getShops and getOthers both false, only
            // on-map scenes with an empty shopId remain. With all three flags false, nothing
            // remains.
            IEnumerable<SceneConfigData> elements = _configs;
            if(!getOnMap)
                elements = elements.Where(scene => !scene.isOnMap);
            if(!getShops)
                elements = elements.Where(scene => scene.shopId.IsNullOrEmpty());
            if (!getOthers)
                elements = elements.Where(scene => scene.isOnMap || !scene.shopId.IsNullOrEmpty());

            // The unlock test is left to RestrictionData. The result is lazy and re-filters on
            // each enumeration.
            return elements.Where(scene => RestrictionData.IsUnlockedNowByLevel(scene.restrictions, level));
        }

        public IEnumerable<SceneConfigData> GetDownloadItemsByLevel(int level)
        {
            return _configs.Where(item => item.downloadAtLevel <= level);
        }
    }

    public class ConversationConfigModel : ConfigModel<ConversationConfigData>
    {
    }

    public class JobConfigModel : ConfigModel<JobConfigData>
    {
        public const string ActionButtonClickRewardId = "JobActionButtonClickReward";
        public const string ActionButtonFinishRewardId = "JobActionButtonFinishReward";
        
        public JobConfigData GetConfigByIndex(int index)
        {
            // Returns null when no job has this index.
            return _configs.FirstOrDefault(job => job.index == index);
        }
    }

    public class MeetupConfigModel : ConfigModel<MeetupConfigData>
    {
    }

    public class MissionConfigModel : ConfigModel<MissionConfigData>
    {
        public MissionConfigData GetConfigByIndex(int index)
        {
            return _configs.FirstOrDefault(mission => mission.index == index);
        }

        public TaskConfigData GetTemplateTaskForJobId(string jobId)
        {
            // Finds the first template mission with a task targeting jobId, then takes that task
            // from it. The result is null when no template mission has such a task.
            var templateMission = _configs
                .Where(m => m.type == MissionConfigData.TypeTemplate)
                .FirstOrDefault(m => m.tasks.FirstOrDefault(t => t.target == jobId) != null);
            return templateMission == null ? null : templateMission.tasks.FirstOrDefault(t => t.target == jobId);
        }
    }

    public class TutorialActivationConfigModel : ConfigModel<TutorialActivationConfigData>
    {
        public string GetTutorialForTrigger(string trigger, string targetId)
        {
            var config = _configs.FirstOrDefault(item => item.trigger == trigger && item.targetId == targetId);
            // Returns an empty string, never null, when nothing matches.
            return config != null ? config.tutorialId : string.Empty;
        }

        public string GetTutorialForMission(string missionId)
        {
            // Matches on targetId alone, whatever the trigger.
            var config = _configs.FirstOrDefault(item => item.targetId == missionId);
            return config != null ? config.tutorialId : string.Empty;
        }
    }
}
