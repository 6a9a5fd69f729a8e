/*
 * Configures one job: where it takes place and with whom, level and item restrictions, how many
 * actions show at once, progress size, timeout with an extension and its price, action order, the
 * list of action buttons, and reward, conversation and career ids. The constructor guarantees the
 * three lists start out non-null. IsLevelRestrictionMet checks a player level against the level
 * restrictions. Clone deep-copies the lists through their elements' Clone methods and copies
 * everything else field by field.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[System.Serializable]
	public class JobConfigData : IConfigData
	{
		public string id;
        public bool isLocal;
		
		public string name;
		public int index;
		
		public List<RestrictionData> restrictions = new List<RestrictionData>();
		public List<ItemRestrictionData> itemRestrictions = new List<ItemRestrictionData>();

		public string buildingId;
		
		public string npcId;
		
		public int actionsInView = 5;

		public int progressSize = 100;
		
		public int timeout;
		public int extention;
		public int extentionPrice;

		public string timeoutNotificationTextId = string.Empty;

		/// <summary>
		/// Defaults to the same string as JobActionOrder.Random.
		/// </summary>
		public string actionOrder = "Random";

		public List<ActionButtonConfigData> actions = new List<ActionButtonConfigData>();

		public string actionFinishRewardId = string.Empty;
		public string jobCompleteRewardId = string.Empty;

		public string startConversationId = string.Empty;
		public string midConversationId = string.Empty;
		public string endConversationId = string.Empty;

		public string careerId = string.Empty;

		/// <summary>
		/// Leaves restrictions, itemRestrictions and actions as empty lists. Clone depends on this,
		/// because it skips those lists when the source's list is null.
		/// </summary>
		public JobConfigData()
		{
			restrictions = new List<RestrictionData>();
			itemRestrictions = new List<ItemRestrictionData>();
			actions = new List<ActionButtonConfigData>();
		}

		public string GetTableName() { return "job_config"; }
		public string GetId() { return id; }
        public bool IsLocal() { return isLocal; }
		/// <summary>
		/// The log labels timeout as minutes. careerId is printed only when actions is non-null;
		/// when actions is null, "no items" is printed in its place.
		/// </summary>
		public string ToLogString() { return "{ Job: [" + index + "] id=\"" + id + "\" name=\"" + name + "\"\n  buildingId="+buildingId+" actionOrder=\""+actionOrder+"\" actionsInView=" + actionsInView + " progressSize=" + progressSize+" timeout=" + timeout + " minutes timeoutNotifiactionTextId=" + timeoutNotificationTextId + " \nRestrictions:\n"+((restrictions != null)?restrictions.Aggregate (string.Empty, (text, next) => text + next.ToString () + "\n"):"no restrictions\n")+" \nItemRestrictions:\n"+((itemRestrictions != null)?itemRestrictions.Aggregate (string.Empty, (text, next) => text + next.ToString () + "\n"):"no itemRestrictions\n")+" Conversations: [startConvId="+startConversationId+" midConversationId="+midConversationId+" endConvId="+endConversationId+"]\nActions:\n"+((actions != null)?actions.Aggregate (string.Empty, (text, next) => text + next.ToLogString () + "\n") + "careerId="+careerId:"no items\n") + " }"; }
        
		/// <summary>
		/// "Level" entries set a minimum and "MaxLevel" entries a maximum, both inclusive, and
		/// entries of any other type are ignored. With Level 5 and MaxLevel 10, a player at level 4
		/// fails, 5 through 10 pass and 11 fails. A null list or a list without these types passes.
		/// </summary>
		public bool IsLevelRestrictionMet(int level)
		{
			if (restrictions == null)
			{
				return true;
			}

			foreach (var r in restrictions)
			{
				if (r.type == "Level")
				{
					if (r.value > level)
					{
						return false;
					}
				}
				else if (r.type == "MaxLevel")
				{
					if (r.value < level)
					{
						return false;
					}
				}
			}

			return true;
		}

		public IConfigData Clone()
		{
			JobConfigData newData = new JobConfigData();
			
			newData.id = this.id;
			newData.isLocal = this.isLocal;
			
			newData.name = this.name;
			newData.index = this.index; 
            // If a source list is null, the copy keeps the empty list its constructor made, so a
            // clone never has null restrictions, itemRestrictions or actions.
            if (restrictions != null)
            {
                newData.restrictions = restrictions.Select(r => r.Clone()).ToList();
            }
            if (itemRestrictions != null)
			{
				newData.itemRestrictions = itemRestrictions.Select(r => r.Clone()).ToList();
			}
            newData.buildingId = this.buildingId;
			newData.npcId = this.npcId;
			newData.actionsInView = actionsInView;
			newData.actionOrder = this.actionOrder;
            newData.progressSize = this.progressSize;
            newData.timeout = timeout;
            newData.extention = extention;
            newData.extentionPrice = this.extentionPrice;
			newData.timeoutNotificationTextId = this.timeoutNotificationTextId;
			if (actions != null)
			{
				newData.actions = actions.Select(action => action.Clone()).ToList();
			}
			newData.actionFinishRewardId = this.actionFinishRewardId;
			newData.jobCompleteRewardId = this.jobCompleteRewardId;
			newData.startConversationId = this.startConversationId;
			newData.midConversationId = this.midConversationId;
			newData.endConversationId = this.endConversationId;
			newData.careerId = this.careerId;
			
			return newData;
		}
	}
}
