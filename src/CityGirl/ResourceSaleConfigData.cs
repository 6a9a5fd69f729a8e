/*
 * Describes a timed resource sale from the "resource_sale_config" table: the type and quantity
 * sold, a duration that ToLogString labels in seconds, the normal costs and the costs to finish
 * instantly. Clone deep-copies both cost lists and keeps null lists null.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
	[Serializable]
	public class ResourceSaleConfigData : IConfigData
	{
		public string id;
		public bool isLocal;
		public int index;
		public string name;
		public string type;
		public int quantity;
		/// <summary>
		/// ToLogString labels this value in seconds.
		/// </summary>
		public int duration;
		public List<CostData> costs;
        /// <summary>
        /// A separate price list, printed apart from costs by ToLogString.
        /// </summary>
        public List<CostData> instantFinishCosts;
		
		public ResourceSaleConfigData()
		{
		}
		
		public string GetTableName ()
		{
			return "resource_sale_config";
		}
		
		public string GetId ()
		{
			return id;
		}
		
		public bool IsLocal ()
		{
			return isLocal;
		}

		public string ToLogString()
		{
			return "{ ResourceSale: [" + index + "] [" + type + "] id=\"" + id + "\" name=\"" + name + "\"  quantity=" + quantity + "  duration=" + duration + 
				" seconds costs=(" + ((costs != null) ? costs.Aggregate(string.Empty, (text, next) => text + next.ToString() + " ") : string.Empty) + ") instantFinishCosts=" + ((instantFinishCosts != null) ? instantFinishCosts.Aggregate(string.Empty, (text, next) => text + next.ToString() + " ") : string.Empty) + ") }";
		}
		
		public IConfigData Clone()
		{
			ResourceSaleConfigData newResourceSaleConfigData = new ResourceSaleConfigData();
			newResourceSaleConfigData.id = id;
			newResourceSaleConfigData.isLocal = isLocal;
			newResourceSaleConfigData.name = name;
			newResourceSaleConfigData.index = index;
			newResourceSaleConfigData.type = type;
			newResourceSaleConfigData.quantity = quantity;
			newResourceSaleConfigData.duration = duration;
            // Each cost is cloned, so the copy's lists share no entries with the source.
            newResourceSaleConfigData.costs = (costs != null) ? costs.Select(cost => cost.Clone()).ToList() : null;
            newResourceSaleConfigData.instantFinishCosts = (instantFinishCosts != null) ? instantFinishCosts.Select(cost => cost.Clone()).ToList() : null;
			return newResourceSaleConfigData;
		}
	}
}
