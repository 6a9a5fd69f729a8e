/*
 * Holds one row of the generic item config table: id, local flag, name, index, quantity,
 * restrictions, costs, a tag array and a score. ToLogString prints it on one line, folding each
 * collection into space-separated values. Clone copies the scalars and rebuilds the two lists from
 * their elements' Clone results.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[System.Serializable]
	public class GenericItemConfigData : IConfigData
	{
		public string id;
		public bool isLocal;
		
		public string name;
		public int index;
		
		public int quantity;
		public List<RestrictionData> restrictions;
		public List<CostData> costs;

		public string[] tags;

		public int score;

		public string GetTableName() { return "generic_item_config"; }
		public string GetId() { return id; }
		public bool IsLocal() { return isLocal; }
		/// <summary>
		/// Tags are folded the same way as the lists, so tags ["a","b"] prints as tags=(a b ) and a
		/// null array prints tags=().
		/// </summary>
		public string ToLogString() { return "{ GeneralSale: [" + index + "] \"" + name + "\" (id=" + id + ") quantity=" + quantity + " costs=(" + ((costs != null)?costs.Aggregate (string.Empty, (text, next) => text + next.ToString() + " "):string.Empty) + ") restrictions=(" + ((restrictions != null)?restrictions.Aggregate (string.Empty, (text, next) => text + next.ToString() + " "):string.Empty) + ") tags=(" + ((tags != null)?tags.Aggregate (string.Empty, (text, next) => text + next.ToString() + " "):string.Empty) + ") score=" + score + " }"; }


		public IConfigData Clone()
		{
			GenericItemConfigData newData = new GenericItemConfigData();
			
			newData.id = this.id;
			newData.isLocal = this.isLocal;
			newData.name = this.name;
			newData.index = this.index; 
			newData.quantity = this.quantity;
			newData.costs = costs != null ? costs.Select(cost => cost.Clone()).ToList() : null;
			newData.restrictions = restrictions != null ? restrictions.Select(res => res.Clone()).ToList () : null;
			// The tags array is assigned directly rather than rebuilt, so the copy and the
			// original refer to the same array and a change to one of its elements shows in both.
			newData.tags = tags;
			newData.score = score;
			
			return newData;
		}
	}
}
