/*
 * Holds one makeup item: id, index, name, quantity, rate points, restrictions, costs and the
 * ItemPropertyData that gives its category, target, color and asset. Clone rebuilds the lists from
 * the elements' Clone results and clones the property. The category and target checks read through
 * itemProperty.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[System.Serializable]
	public class MakeupItemConfigData : IConfigData
	{		
		public string id;
		public bool isLocal;

		public int index;
		public string name;

		public int quantity;
		public int ratePoints;
		public List<RestrictionData> restrictions;
		public List<CostData> costs;

		public ItemPropertyData itemProperty;

		public string GetTableName() { return "makeup_item_config"; }
		public string GetId() { return id; }
        public bool IsLocal() { return isLocal; }
		/// <summary>
		/// Unlike the lists, itemProperty is used without a null check here, so the item must have
		/// a property before it is logged.
		/// </summary>
		public string ToLogString() { return "{ Item: [" + index + "] \"" + name + "\" (id=" + id + ") ratePoints=" + ratePoints + " quantity=" + quantity + " costs=(" + ((costs != null)?costs.Aggregate (string.Empty, (text, next) => text + next.ToString() + " "):string.Empty) + ") restrictions=(" + ((restrictions != null)?restrictions.Aggregate (string.Empty, (text, next) => text + next.ToString() + " "):string.Empty) + ") property="+ itemProperty.ToLogString() + "}"; }
		
		
		public IConfigData Clone()
		{
			var data = new MakeupItemConfigData();
			
			data.id = this.id;
			data.isLocal = this.isLocal;
			data.index = this.index; 
			data.name = this.name;
			data.quantity = this.quantity;
			data.ratePoints = this.ratePoints;
			data.costs = costs != null ? costs.Select (cost => cost.Clone ()).ToList () : null;
			data.restrictions = restrictions != null ? restrictions.Select(res => res.Clone()).ToList () : null;
			// A null property stays null in the copy; otherwise it gets its own ItemPropertyData
			// with the same strings.
			data.itemProperty = this.itemProperty != null ? itemProperty.Clone() : null ;

			return data;
		}
		
		/// <summary>
		/// Compares against itemProperty.categoryId and needs a non-null itemProperty, as
		/// IsOfTarget does.
		/// </summary>
		public bool IsOfCtegory(string testCategory)
		{
			return itemProperty.categoryId == testCategory;
		}
		
		public bool IsOfTarget(string testTarget)
		{
			return itemProperty.target == testTarget;
		}
	}
}
