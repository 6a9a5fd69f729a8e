/*
 * Serializable configuration record for one building, read through IConfigData from the
 * "building_config" table. It holds an id, a local flag, an index, a name, a default NPC, and
 * lists of costs and restrictions. ToLogString flattens both lists into text for logging. Clone
 * builds a copy whose lists are new lists of cloned elements.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
    [System.Serializable]
    public class BuildingConfigData : IConfigData
    {
        public string id;
        public bool isLocal;
        public int index;
        public string name;
        public List<RestrictionData> restrictions;
        public List<CostData> costs;
        public string defaultNpc;

        /// <summary>
        ///     Zero-args constructor for JSON de-serialization.
        /// </summary>
        public BuildingConfigData()
        {
            // 4 jsonutility
        }

        public string GetTableName()
        {
            return "building_config";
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
            // Each list is folded into space-separated text with a trailing space, and a null list
            // prints as empty parentheses; for example, costs A and B give "costs=(A B )".
            return "{ Building: [" + index + "] \"" + name + "\" (id=" + id + ") defaultNpc=" + defaultNpc +
                   " costs=(" + ( costs != null ? costs.Aggregate(string.Empty, (text, next ) => text + next + " " ) : string.Empty ) +
                   ") restrictions=(" + ( restrictions != null ? restrictions.Aggregate(string.Empty, ( text, next ) => text + next + " " ) : string.Empty ) + ") }";
        }
        public IConfigData Clone()
        {
            BuildingConfigData data = new BuildingConfigData();
            data.id = id;
            data.isLocal = isLocal;
            data.index = index;
            data.name = name;
            data.defaultNpc = defaultNpc;
            // The lists are rebuilt from per-element clones, so changes to the copy's lists do not
            // reach this instance; a null list stays null rather than becoming empty.
            data.costs = ( costs != null ? costs.Select( cost => cost.Clone() ).ToList() : null );
            data.restrictions = ( restrictions != null ? restrictions.Select( res => res.Clone() ).ToList() : null );

            return data;
        }
    }
}
