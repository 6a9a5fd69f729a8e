/*
 * Configures a meetup: name, index, the building and NPC it uses, a timeout with a text id for its
 * notification, and the conversation to play. Clone copies each field; they are all strings, ints
 * or bools.
 */
namespace TabTale.CityGirl
{
	[System.Serializable]
	public class MeetupConfigData : IConfigData
	{
		public string id;
		public bool isLocal;
		
		public string name;
		public int index;

		public string buildingId;

		public string npcId;

		public int timeout;
		public string timeoutNotificationTextId = string.Empty;

		public string conversationId = string.Empty;

		public string GetTableName() { return "meetup_config"; }
		public string GetId() { return id; }
        public bool IsLocal() { return isLocal; }
		/// <summary>
		/// As with jobs, the log labels timeout as minutes. npcId is not printed.
		/// </summary>
		public string ToLogString() { return "{ Meetup: [" + index + "] id=\"" + id + "\" name=\"" + name + "\"\n  buildingId="+buildingId+" timeout=" + timeout + " minutes timeoutNotifiactionTextId=" + timeoutNotificationTextId + " conversationId=" + conversationId + " }"; }


		public IConfigData Clone()
		{
			MeetupConfigData newData = new MeetupConfigData();
			
			newData.id = this.id;
			newData.isLocal = this.isLocal;
			
			newData.name = this.name;
			newData.index = this.index; 
			newData.buildingId = this.buildingId;
			newData.npcId = this.npcId;
			newData.timeout = timeout;
			newData.timeoutNotificationTextId = this.timeoutNotificationTextId;
			newData.conversationId = this.conversationId;
			
			return newData;
		}
	}
}
