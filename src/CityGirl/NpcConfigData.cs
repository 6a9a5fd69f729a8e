/*
 * Holds one NPC row of the "npc_config" table: display name, the conversations used for no-job and
 * extended-job cases, the level at which it is downloaded, and its outfit and makeup items. Both
 * item lists start empty and are deep-copied by Clone. GetResourcePath turns the NPC id into a
 * resource path under "NPCs/".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[Serializable]
	public class NpcConfigData : IConfigData
	{
		public string id;
		public bool isLocal;
		public int index;
		public string name;
        public string noJobConversationId = string.Empty;
        public string extendFailedJobConversationId = string.Empty;
        public string extendPartialJobConversationId = string.Empty;
		public int downloadAtLevel;
        /// <summary>
        /// Initialized inline so a parsed row without items still has usable lists.
        /// </summary>
        public List<ItemPropertyData> outfitItems = new List<ItemPropertyData>();
        public List<ItemPropertyData> makeupItems = new List<ItemPropertyData>();

		public NpcConfigData()
		{
		}

		public string GetTableName()
		{
			return "npc_config";
		}

		public string GetId()
		{
			return id;
		}

		public bool IsLocal()
		{
			return isLocal;
		}


		/// <summary>
		/// Each outfit and makeup item is logged on its own line; a null list prints "no items".
		/// </summary>
		public string ToLogString()
		{
			return "{ NPC: [" + index + "] \"" + name + "\" (id=" + id + ") downloadAtLevel=" + downloadAtLevel.ToString() +
				"\n" + "noJobConversationId: " + noJobConversationId + " extendFailedJobConversationId: " + extendFailedJobConversationId + " extendPartialJobConversationId: " + extendPartialJobConversationId + "\nOutfit:\n" + ((outfitItems != null) ? outfitItems.Aggregate(string.Empty, (text, next) => text + next.ToLogString() + "\n") : "no items\n") +
				"Makeup:\n" + ((makeupItems != null) ? makeupItems.Aggregate(string.Empty, (text, next) => text + next.ToLogString() + "\n") : "no items\n") + "}";
		}

		/// <summary>
		/// The clone gets new lists of cloned items, so its outfit and makeup entries are
		/// independent of the source.
		/// </summary>
		public IConfigData Clone()
		{
            NpcConfigData npcData = new NpcConfigData();
            npcData.id = id;
            npcData.isLocal = isLocal;
            npcData.index = index;
            npcData.name = name;
            npcData.downloadAtLevel = downloadAtLevel;
            npcData.noJobConversationId = noJobConversationId;
            npcData.extendFailedJobConversationId = extendFailedJobConversationId;
            npcData.extendPartialJobConversationId = extendPartialJobConversationId;
			// Calls Select with no null check, so both item lists must be non-null here.
			npcData.outfitItems = outfitItems.Select(item => item.Clone()).ToList();
			npcData.makeupItems = makeupItems.Select(item => item.Clone()).ToList();
  			return npcData;
		}

		/// <summary>
		/// Instance form; it passes this NPC's id to the static overload.
		/// </summary>
		public string GetResourcePath()
		{
			return GetResourcePath (id);
		}

		/// <summary>
		/// Prefixes the id with the "NPCs/" folder, so id "npc01" gives "NPCs/npc01".
		/// </summary>
		public static string GetResourcePath(string npcId)
		{
			string resourceName = "NPCs/" + npcId;
			return resourceName;
		}
	}
}
