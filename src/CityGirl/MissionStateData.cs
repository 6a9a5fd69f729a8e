/*
 * Persisted mission state, marked serializable. It holds the active missions, the queued mission
 * ids waiting to start, the push mission ids already used, and the pending template mission with
 * its unlock time and generated configs. The state model owns one instance and saves it. Clone
 * gives a copy with new mission and id lists, while missionTemplateData stays shared.
 */
namespace TabTale.CityGirl
{   
	using System;
	using System.Collections.Generic;
    using System.Linq;
    
    [Serializable]
    public class MissionStateData : IStateData
    {
        /// <summary>
        /// Key the state is stored under, returned by GetStateName.
        /// </summary>
        public static string StateName = "missionState";

        public List<MissionData> activeMissions = new List<MissionData>();

        public List<string> pendingMissionIds = new List<string>();
		public List<string> usedPushMissionIds = new List<string>();
        public MissionTemplateData missionTemplateData;
        public string pendingTemplateMissionId = string.Empty;
        /// <summary>
        /// Server-format time after which the pending template mission may start; EndMission and
        /// DebugResetMissions rewrite it.
        /// </summary>
        public string templateJobMissionUnlockTime = "2015-01-01T12:00:00Z";


		public string GetStateName()
		{
			return StateName;
		}

		public string ToLogString()
		{	
            // Lists each active mission, waiting id and used push id on its own line. A null list
            // prints "no missions", and an empty template id prints "none".
            return "{ Active missions: ["
                + (activeMissions != null ? activeMissions.Aggregate(string.Empty, (string text, MissionData next) => { return text + next.ToLogString() + "\n"; }) : "no missions")
                + "] Waiting missions: ["
                + (pendingMissionIds != null ? pendingMissionIds.Aggregate(string.Empty, (string text, string next) => { return text + next + "\n"; }) : "no missions")
                + "] "
                + (usedPushMissionIds != null ? usedPushMissionIds.Aggregate(string.Empty, (string text, string next) => { return text + next + "\n"; }) : "no missions")
                + "Pending template mission: " + (pendingTemplateMissionId != string.Empty ? pendingTemplateMissionId + " timeout=" + templateJobMissionUnlockTime : " none") + "\n }";
        }

        public IStateData Clone()
        {
            var clone = new MissionStateData();
            // Missions are copied through MissionData.Clone, the string lists are rebuilt into new
            // lists, and missionTemplateData is assigned by reference.
            clone.activeMissions = activeMissions.Select(mission => mission.Clone()).ToList();
            clone.pendingMissionIds = pendingMissionIds.Select(mission => mission).ToList();
            clone.usedPushMissionIds = usedPushMissionIds.Select(mission => mission).ToList();
            clone.templateJobMissionUnlockTime = templateJobMissionUnlockTime;
            clone.pendingTemplateMissionId = this.pendingTemplateMissionId;
            clone.missionTemplateData = this.missionTemplateData;
            return clone;
        }
    }
}
