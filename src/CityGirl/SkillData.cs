/*
 * Tracks runtime state for one skill: id, level, progress and one ActionButtonStateData per
 * configured action, together with a private link to its SkillConfigData. The config constructor
 * fills all of these from the config, while the parameterless one leaves _config null until
 * SetConfig runs, which GetSkillName needs. SkillType and SkillStage name the skill kinds and
 * stages as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
    public class SkillType
    {
        public const string Dancing = "Dancing";
        public const string Fitness = "Fitness";
        public const string Creativity = "Creativity";
        public const string Performing = "Performing";
    }

    public class SkillStage
    {
        public const string FirstChat = "FirstChat";
        public const string Working = "Working";
        public const string SkillEnded = "SkillEnded";
    }

    [Serializable]
    public class SkillData 
    {
        public string id = string.Empty;
        public int level;
        public int progress;
        public List<ActionButtonStateData> currentActions = new List<ActionButtonStateData>();
        private SkillConfigData _config;
        private bool didSkillLevelStart = false;

        public SkillData() { }

        /// <summary>
        /// config must not be null, since its id is read directly; when config.actions is null,
        /// currentActions stays the empty list from the field initializer.
        /// </summary>
        public SkillData(SkillConfigData config, int level = 1, int progress = 0)
        {
            SetConfig(config);
            id = config.id;
            this.level = level;
            this.progress = progress;
            if(config.actions != null)
            {
                currentActions = config.actions.Select(a => new ActionButtonStateData(a)).ToList();
            }
        }

        public bool DidSkillLevelStart 
        {
            get
            {
                return didSkillLevelStart;
            }
            set
            {
                didSkillLevelStart = value;
            }
        }

        public void SetConfig(SkillConfigData conf)
        {
            _config = conf;
        }

        public SkillConfigData GetConfig()
        {
            return _config;
        }

        public string ToLogString()
        {
            return "[" + id + "=" + level + "]";
        }

        /// <summary>
        /// The copy gets new action state objects but shares the same config object, and its
        /// DidSkillLevelStart starts false.
        /// </summary>
        public SkillData Clone()
        {
            var clone = new SkillData();
            clone.id = id;
            clone.level = level;
            clone.progress = progress;
            if (currentActions != null)
            {
                clone.currentActions = currentActions.Select(item => item.Clone()).ToList();
            }
            clone.SetConfig(_config);
            return clone;
        }

        public string GetSkillId()
        {
            return id;
        }

        /// <summary>
        /// Throws NullReferenceException when no config has been set.
        /// </summary>
        public string GetSkillName()
        {
            return _config.name;
        }
    }
}
