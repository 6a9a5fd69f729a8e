/*
 * Holds one skill_config row: type, name, level, the costs to run the skill and to finish it
 * instantly, the action buttons it offers and a buildingId. Besides the IConfigData identity
 * members it gives a log string and a Clone in which each list is rebuilt from its elements' own
 * Clone. SkillData keeps a reference to one of these and builds its action states from actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TabTale;
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
    [Serializable]
    public class SkillConfigData : IConfigData
    {
        public string id;
        public bool isLocal;
        public string type;
        public int index;
        public string name;
        public int level;
        public List<CostData> costs;
        public List<CostData> instantFinishCosts;
        public List<ActionButtonConfigData> actions;
        public string buildingId;

        public string GetTableName()
        {
            return "skill_config";
        }

        public string GetId()
        {
            return id;
        }

        public bool IsLocal()
        {
            return isLocal;
        }

        public string ToLogString()
        {
            // Prints costs, instant-finish costs and actions through each element's ToString;
            // buildingId and isLocal are not printed.
            return "{ Skill: [" + index + "] id=\"" + id + "\" type=\"" + type + "\" name=\"" + name + "\"  level=" + level + 
                    " costs=(" + (costs != null ? costs.Aggregate(string.Empty,
                    (text, next) => text + next.ToString() + " ") : string.Empty) + ") "
                    + "instantFinishCosts=" + (instantFinishCosts != null ? instantFinishCosts.Aggregate(string.Empty,
                    (text, next) => text + next.ToString() + " ") : string.Empty) + ") "
                    + (actions != null ? actions.Aggregate(string.Empty,
                    (text, next) => text + next.ToString() + " ") : string.Empty) + ")}";
        }

        public IConfigData Clone()
        {
            var clone = new SkillConfigData();
            clone.id = id;
            clone.isLocal = isLocal;
            clone.type = type;
            clone.name = name;
            clone.index = index;
            clone.level = level;
            // Null lists stay null in the copy; non-null lists get new List instances, so adding
            // or removing entries in the copy leaves the original's lists as they are.
            clone.costs = costs != null ? costs.Select(cost => cost.Clone()).ToList() : null;
            clone.instantFinishCosts = instantFinishCosts != null ? instantFinishCosts.Select(cost => cost.Clone()).ToList() : null;
            clone.actions = actions != null ? actions.Select(action => action.Clone()).ToList() : null;
            clone.buildingId = buildingId;
            return clone;
        }
    }
}
