/*
 * Base for phone-call analytics commands. AddPhoneCallBaseParams adds the mission's type, name and
 * id, plus the NPC of the mission's starting conversation when that conversation's config is
 * found. Subclasses create the event, call it, add their own params and then record.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using TabTale.CityGirl;
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNAPhoneCallBaseCommand: DeltaDNABaseCommand
	{
		[Inject]
		public ConversationConfigModel conversationConfigModel { get; set;}

		[Inject]
		public MissionConfigModel missionConfigModel { get; set;}
		
		public DeltaDNAPhoneCallBaseCommand()
		{
		}

		public void AddPhoneCallBaseParams (GameEvent eventBuilder, MissionData missionData)
		{
			eventBuilder.AddParam("missionType", missionData.GetConfig().type);

			AddCurrentMissionParams(eventBuilder, missionData);

			// The NPC name is added only when a config comes back; a null result just leaves the
			// param out.
			ConversationConfigData cconfig = conversationConfigModel.GetConfig(missionData.GetConfig().startConvId, false);
			if (cconfig != null)
		        eventBuilder.AddParam("npcName", cconfig.GetNpcId());
		}

        private static void AddCurrentMissionParams(GameEvent eventBuilder, MissionData missionData)
		{
			eventBuilder.AddParam("missionName", missionData.GetConfig().title);
			eventBuilder.AddParam("missionID", missionData.id);
		}

		private void AddNextMissionsParams(GameEvent eventBuilder, MissionData missionData)
		{
			List<NextMission> nextMissions = missionData.GetConfig().nextMissions;
			for (int i = 0; i < nextMissions.Count; ++i)
			{
				// The index becomes a suffix on every name except the first, so indices 0, 1 and 2
				// give missionID, missionID1 and missionID2.
				string indexPostfix = i == 0 ? string.Empty : i.ToString();
				string nextIdParam = "missionID" + indexPostfix;
				eventBuilder.AddParam(nextIdParam, nextMissions[i].id);

				// Each next mission's name is added only if its config is found, while its id is
				// always added.
				MissionConfigData nextconfig = missionConfigModel.GetConfig(nextMissions[i].id, true);
				if (nextconfig != null)
				{
					string nextNameParam = "missionName" + indexPostfix;
					eventBuilder.AddParam(nextNameParam, nextconfig.title);
				}
			}
		}
	}
}
