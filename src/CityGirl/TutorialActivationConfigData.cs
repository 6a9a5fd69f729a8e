/*
 * Holds one tutorial_activation_config row that ties a tutorialId to a trigger name and a
 * targetId, exposed through IConfigData with a log string and a field-by-field Clone.
 * TutorialActivation lists trigger names as string constants whose values equal their identifiers.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl
{
    [Serializable]
    public class TutorialActivation
    {
        public const string MissionStartConvComplete = "MissionStartConvComplete";
        public const string MissionFailConvComplete = "MissionFailConvComplete";
        public const string JobStart = "JobStart";
        public const string JobContractView = "JobContractView";
        public const string JobComplete = "JobComplete";
        public const string MeetupComplete = "MeetupComplete";
    }
    
    [Serializable]
    public class TutorialActivationConfigData : IConfigData
    {
        /// <summary>
        /// Every string field starts as empty rather than null, so a fresh instance logs and clones
        /// with empty strings instead of nulls.
        /// </summary>
        public string id = string.Empty;
        public bool isLocal = false;
        public int index = 0;
        public string tutorialId = string.Empty;
        public string trigger = string.Empty;
        public string targetId = string.Empty;

        public string GetTableName()
        {
            return "tutorial_activation_config";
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
            return "{ TutorialActivation: [" + index + "] id=\"" + id + "\" tutorialId=\"" + tutorialId + "\" trigger=\"" + trigger +
                " targetId=" + targetId + "}";
        }

        public IConfigData Clone()
        {
            var clone = new TutorialActivationConfigData();
            clone.id = id;
            clone.isLocal = isLocal;
            clone.index = index;
            clone.tutorialId = tutorialId;
            clone.trigger = trigger;
            clone.targetId = targetId;

            return clone;
        }
    }   
}
