/*
 * Describes one mission row of the "mission_config" table: its identity, conversation and scene
 * hooks, level gate, timeout, follow-up missions, tasks and delayed-reward settings. The
 * constructor starts both lists empty, so a freshly built instance can be logged or cloned without
 * null checks. Clone gives a copy whose follow-up missions and tasks are cloned one by one, so
 * editing the copy's lists or their entries leaves the source untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[Serializable]
	public class MissionConfigData : IConfigData
	{
		/// <summary>
		/// Shared key for the template mission type, read from MissionType rather than stored on
		/// each instance.
		/// </summary>
		public static string TypeTemplate { get { return MissionType.Template; } }
		public string id;
		public bool isLocal;
        public string rewardId = string.Empty;
		public string title;
        public string startConvId = string.Empty;
        public string endConvId = string.Empty;
        public string callFromScene = string.Empty;
		/// <summary>
		/// Position of the row, printed in brackets at the start of ToLogString.
		/// </summary>
		public int index;
		public string type;
		public string icon;
		public string npcIcon;
		public int minLevel;
		/// <summary>
		/// Printed with a "minutes" label by ToLogString.
		/// </summary>
		public int timeout;
		public List<NextMission> nextMissions;
		public List<TaskConfigData> tasks;
		public int rewardDelayTimeout;
        public string rewardDelayNotificationTextId = string.Empty;
		public string rewardDelayTaskDescription = string.Empty;
		public string mutualyExclusiveGroup = string.Empty;
        public string careerId = string.Empty;

		/// <summary>
		/// Lists start empty, not null, for both config parsing and Clone.
		/// </summary>
		public MissionConfigData()
		{
			nextMissions = new List<NextMission>();
			tasks = new List<TaskConfigData>();
		}

		public string GetTableName ()
		{
			return "mission_config";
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
			return "{ Mission: [" + index + "] id=\""+id+"\" title=\""+title+ " type=" + type + " icon=" + icon + " npcIcon=" + npcIcon + " minLevel=" + minLevel + " timeout=" + timeout 
                + " minutes startConvId=" + startConvId + " endConvId=" + endConvId + " callFromScene=" + callFromScene + " rewardId=" + rewardId + " \nNext missions:\n" + ((nextMissions != null) ? nextMissions.Aggregate(string.Empty,
                (text, next) => 
                text+next.ToLogString()+", ") : "no nextMissions\n") 
				+ " \nTasks:\n" + ((tasks != null) ? tasks.Aggregate(string.Empty, (text, next) => 
                text+next.ToLogString()+", ") : "no tasks\n") + " \nrewardDelayTimeout" + rewardDelayTimeout + " rewardDelayNotificationTextId=" + rewardDelayNotificationTextId 
				+ " rewardDelayTaskDescription=" + rewardDelayTaskDescription + " mutualyExclusiveGroup=\"" + mutualyExclusiveGroup + "\" }";
		}

		/// <summary>
		/// Inclusive check: with minLevel 5, a level 5 player passes and a level 4 player does not.
		/// </summary>
		public bool IsLevelRestrictionMet(int playerLevel)
		{
			return playerLevel >= minLevel;
		}

		public IConfigData Clone()
		{
			MissionConfigData missionConfigData = new MissionConfigData();
			missionConfigData.id = id;
			missionConfigData.isLocal = isLocal;
			missionConfigData.type = type;
			missionConfigData.index = index;
			missionConfigData.title = title;
			missionConfigData.icon = icon;
			missionConfigData.npcIcon = npcIcon;
			missionConfigData.minLevel = minLevel;
			missionConfigData.timeout = timeout;
			missionConfigData.rewardId = rewardId;
			missionConfigData.startConvId = startConvId;
			missionConfigData.endConvId = endConvId;
			missionConfigData.callFromScene = callFromScene;
			// When the source list is null, the copy keeps the empty list from its constructor
			// instead of null.
			if (nextMissions != null)
			{
				// Each follow-up mission is cloned, so the new list shares no entries with the
				// source.
				missionConfigData.nextMissions = nextMissions.Select(nextMission => nextMission.Clone()).ToList();
			}
			if (tasks != null)
			{
				// Tasks are cloned one by one, as with nextMissions above.
				missionConfigData.tasks = tasks.Select(task => task.Clone()).ToList();
			}
			missionConfigData.rewardDelayTimeout = rewardDelayTimeout;
			missionConfigData.rewardDelayNotificationTextId = rewardDelayNotificationTextId;
			missionConfigData.rewardDelayTaskDescription = rewardDelayTaskDescription;
			missionConfigData.mutualyExclusiveGroup = mutualyExclusiveGroup;
			missionConfigData.careerId = careerId;
			return missionConfigData;
		}
	}
}
