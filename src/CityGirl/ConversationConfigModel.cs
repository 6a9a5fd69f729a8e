/*
 * Keeps a static double counter and defines ConversationButtonData, the per-button record of a
 * conversation line with its cost, reward and image path.
 */
using UnityEngine;
using System;

namespace TabTale.CityGirl
{
	internal static class ConfigDebugTimeCounter
	{
		public static double time;
		static ConfigDebugTimeCounter ()
		{
			// The static constructor starts the counter at zero before first use.
			time = 0;
		}
	}

	[Serializable]
	public class ConversationButtonData
	{
		public int index;
		public string text;
		public string type;
		public string result;
		public int value;
		public CostData cost;
		public string rewardId;
		public string pathToImage;
        
		public ConversationButtonData()
		{
		}

		public string ToLogString()
		{
			// The cost is concatenated as an object, so its text comes from CostData's ToString.
			// pathToImage is not logged.
			return "[" + index + "] [" + type + "] " + "text=" + "\"" + text + "\"" + " result="+ "\"" + result + "\"" + " value=" + value + "\"" + " cost=" + cost + "\"" + " rewardId=" + rewardId + " }";
		}
		
		public ConversationButtonData Clone()
		{
			ConversationButtonData clone = new ConversationButtonData();
			clone.index = index;
			clone.text = text;
			clone.type = type;
			clone.result = result;
			clone.value = value;
			// Only cost gets its own Clone call. The other fields are value types or immutable
			// strings, so copying them is enough.
			clone.cost = cost.Clone();
			clone.rewardId = rewardId;
			clone.pathToImage = pathToImage;
			
			return clone;
		}
	} // ~ConversationButtonData
}
