/*
 * Holds one conversation read from the conversation_config table: ordered dialogue lines plus
 * optional level restrictions. Callers check IsLevelRestrictionMet before offering a conversation,
 * and the two NPC helpers read the speakers out of lines. Clone deep-copies lines and restrictions
 * through their own Clone methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[Serializable]
	public class ConversationConfigData : IConfigData
	{
		public string id;
		public bool isLocal;
		
		public int index;
		
		public bool autoExpand; 
		
		public List<ConversationItemData> lines;
		public List<RestrictionData> restrictions;

        public ConversationConfigData()
        {
        }

        public string GetTableName()
        {
            return "conversation_config";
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
			// A null lines list is logged as "no items". Restrictions are written through their
			// ToString, and nothing is written for them when the list is null.
			return "{ Conversation: " + "\"" + " [" + index + "] "+ id + "\"" + " isAutoExpanded=" + autoExpand + " lines=[" + ((lines == null) ? "no items" + "\n" : lines.Aggregate("", (text, next) => text + next.ToLogString())) + "] " + ((restrictions == null) ? string.Empty : restrictions.Aggregate("", (text, next) => text + next.ToString() + " ")) +"}";
		}
		
		public IConfigData Clone()
        {
			ConversationConfigData clone = new ConversationConfigData();
			clone.id = id;
			clone.isLocal = isLocal;
			clone.index = index;
			clone.autoExpand = autoExpand;
			clone.lines = lines.Select((line) => line.Clone()).ToList();
			// A null restrictions list stays null in the copy, so IsLevelRestrictionMet still
			// treats the clone as unrestricted.
			clone.restrictions = restrictions != null ? restrictions.Select((res) => res.Clone()).ToList() : null;

			return clone;
        }
		
		/// <summary>
		/// "Level" is an inclusive minimum and "MaxLevel" an inclusive maximum, and other
		/// restriction types are ignored. For example, with Level 5 and MaxLevel 10, level 3 fails,
		/// level 7 passes, and level 12 fails.
		/// </summary>
		public bool IsLevelRestrictionMet(int level)
		{
			if (restrictions == null)
				return true;

			foreach (RestrictionData restriction in restrictions)
			{
				if (restriction.type == "Level" && restriction.value > level)
					return false;

				if (restriction.type == "MaxLevel" && restriction.value < level)
					return false;
			}
			return true;
		}

        public string GetNpcId()
        {
            // Takes the first line in stored list order, not by index, whose speaker isn't
            // "Player". It falls back to "Player" when every line is the player's.
            var actor = lines.FirstOrDefault(line => line.character != "Player");
            return actor != null ? actor.character : "Player";
        }

        public List<string> GetOrderedNpcIds()
        {
            // Sorts lines by index, drops player lines, then applies SelectDistinct keyed on
            // character before projecting the names.
            return lines.OrderBy(item => item.index).Where(item => item.character != "Player").SelectDistinct(item => item.character).Select(item => item.character).ToList();
        }
	}
}
