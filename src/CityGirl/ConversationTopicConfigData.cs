/*
 * Holds a conversation topic row from conversation_topic_config: its id, its text and an array of
 * tags. The icon path is built from the id, both from an instance and statically for callers that
 * have only an id.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl
{
	[Serializable]
	public class ConversationTopicConfigData : IConfigData
	{
		public string id;
		public bool isLocal;
		
		public string text;
		public string[] tags;

		public ConversationTopicConfigData()
		{
		}

		public string GetTableName()
		{
			return "conversation_topic_config";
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
			return "{ ConversationTopic: " + "\"" + text + "\"" + "=" + "\"" + text + "\"" + " (id=" + id + ")" + " tags=[" + ((tags != null) ? tags.ToString() : "") + "] }";
		}

		public IConfigData Clone()
		{
			ConversationTopicConfigData clone = new ConversationTopicConfigData();
			clone.id = id;
			clone.isLocal = isLocal;
			clone.text = text;
			// The tags array is assigned, not copied, so the clone and the original share one
			// array.
			clone.tags = tags;

			return clone;
		}
		
		public string GetThumbPath()
		{
			// With id "music", this gives "Conversation/TopicIcons/music". The static overload
			// builds the same string.
			return "Conversation/TopicIcons/" + id;
		}

		public static string GetThumbPath(string topicId)
		{
			return "Conversation/TopicIcons/" + topicId;
		}
	}
}
