/*
 * Holds one row of the event feature config table as a serializable record: id, local flag, index,
 * type, name, a coming-soon flag, restrictions, two cost lists and a score. ToLogString flattens
 * the record into one line for logging. Clone builds a new record and rebuilds each list from the
 * elements' own Clone results, so editing the copy's lists leaves the original's lists unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[System.Serializable]
	public class EventFeatureConfigData : IConfigData
	{
		public string id;
		public bool isLocal;

		public int index;

		public string type; 

		public string name;

		public bool comingSoon;
		public List<RestrictionData> restrictions;
		public List<CostData> costs;
		public List<CostData> unlockCosts;
		public int score;

		public string GetTableName() { return "event_feature_config"; }
		public string GetId() { return id; }
		public bool IsLocal() { return isLocal; }
		/// <summary>
		/// Each list is folded with Aggregate into its elements' ToString values, each followed by
		/// a space, and a null list prints as empty parentheses, for example costs=()
		/// restrictions=().
		/// </summary>
		public string ToLogString() { return "{ GeneralSale: [" + index + "] \"" + name + "\" (id=" + id + ") comingSoon=" + comingSoon + " costs=(" + ((costs != null)?costs.Aggregate (string.Empty, (text, next) => text + next.ToString() + " "):string.Empty) + ") restrictions=(" + ((restrictions != null)?restrictions.Aggregate (string.Empty, (text, next) => text + next.ToString() + " "):string.Empty) + ") unlockCosts=(" + ((unlockCosts != null)?unlockCosts.Aggregate (string.Empty, (text, next) => text + next.ToString() + " "):string.Empty) + ") score=" + score + " }"; }

		
		public IConfigData Clone()
		{
			EventFeatureConfigData newData = new EventFeatureConfigData();
			
			newData.id = this.id;
			newData.isLocal = this.isLocal;
			newData.name = this.name;
			newData.index = this.index; 
			newData.type = this.type; 
			newData.comingSoon = this.comingSoon; 
			// A null list stays null in the copy. Otherwise the copy gets a new list of Clone
			// results in the same order.
			newData.costs = costs != null ? costs.Select (cost => cost.Clone ()).ToList () : null;
			newData.unlockCosts = unlockCosts != null ? unlockCosts.Select (cost => cost.Clone()).ToList() : null;
			newData.restrictions = restrictions != null ? restrictions.Select(res => res.Clone()).ToList () : null;
			newData.score = score;
			
			return newData;
		}
	}
}
