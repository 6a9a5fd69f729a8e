/*
 * Holds one micro event: where it appears, its title, story and button text, a timeout,
 * restrictions, a single cost and a reward id. ToLogString prints it on one line. Clone rebuilds
 * the restrictions list from Clone results but copies the cost without cloning it.
 */
using System.Collections.Generic; 
using System.Linq;

namespace TabTale.CityGirl
{
	[System.Serializable]
	public class MicroEventConfigData : IConfigData
	{		
		public string id;
		public bool isLocal;

		public int index;
		public string location;
		public string title;
		public string storyText;
		public string buttonText;
		public int timeout;
		
		public List<RestrictionData> restrictions;
		public CostData cost;
		public string rewardId;

		public string GetTableName() { return "micro_event_config"; }
		public string GetId() { return id; }
        public bool IsLocal() { return isLocal; }
		/// <summary>
		/// cost.ToString is called without a null check, so the event must have a cost before it is
		/// logged; restrictions may be null.
		/// </summary>
		public string ToLogString() { return "{ MicroEvent: [" + index + "] id=\"" + id + "\" title=\"" + title + "\" story=\"" + storyText + "\" button=\"" + buttonText + "\" cost=" + cost.ToString() + " restrictions: " + ((restrictions != null)?restrictions.Aggregate (string.Empty, (text, next) => text + next.ToString() + " "):string.Empty) + ") rewardId=" + rewardId + " }"; }
		
		
		public IConfigData Clone()
		{
			var data = new MicroEventConfigData();
			
			data.id = this.id;
			data.isLocal = this.isLocal;

			data.title = title;
			data.index = this.index; 
			data.location = this.location;
			data.storyText = this.storyText;
			data.buttonText = this.buttonText;
			data.timeout = this.timeout;

			// Assigned directly rather than through CostData.Clone, which the other configs use
			// for their costs.
			data.cost = cost;

			data.restrictions = restrictions != null ? restrictions.Select(res => res.Clone()).ToList () : null;

			data.rewardId = this.rewardId;
			
			return data;
		}
	}
}
