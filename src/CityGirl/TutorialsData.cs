/*
 * Defines the tutorial step kinds as string constants and the config record for a single tutorial
 * step. Each step record is stored by id in the tutorial_step_config table and belongs to a
 * tutorial through tutorialId, with index giving its place. It names a scene, a step type and a
 * target, optional help content, lists of UI elements to hide, disable or enable, and mission ids
 * tied to the start and end of the step. Clone copies a step record and ToLogString prints it for
 * logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale.CityGirl;
using UnityEngine;

namespace TabTale.CityGirl
{
    /// <summary>
    /// Holds only string constants and no instance state. Each value matches its constant name
    /// except MapHighlight, whose value is "MapHighlightBuilding", so a search of step data by
    /// constant name will not find it.
    /// </summary>
    [Serializable]
    public class TutorialStep
    {
        public const string Conversation = "Conversation";
        public const string ExpandConversation = "ExpandConversation";
        public const string FirstOptionEnabledConversation = "FirstOptionEnabledConversation";
        public const string ActionButton = "ActionButton";
        public const string WaitForPickup = "WaitForPickup";
        public const string ActionButtonScroll = "ActionButtonScroll";
        public const string ModalClosed = "ModalClosed";
        public const string Modal = "Modal";
        public const string ChangeScene = "ChangeScene";
        public const string Map = "Map";
        public const string ViewOutfit = "ViewOutfit";
        public const string RotateAvatar = "RotateAvatar";
        public const string BuyOutfit = "BuyOutfit";
        public const string OpenCloset = "OpenCloset";
        public const string SelectOutfit = "SelectOutfit";
        public const string CloseCloset = "CloseCloset";
        public const string ChooseUserName = "ChooseUserName";
        public const string PlayerNameConversation = "PlayerNameConversation";
        public const string StartJob = "StartJob";
        public const string Delay = "Delay";
        public const string ScrollToStart = "ScrollToStart";
        public const string MapScroll = "MapScroll";
        /// <summary>
        /// The value differs from the constant name.
        /// </summary>
        public const string MapHighlight = "MapHighlightBuilding";
        public const string SkillConversation = "SkillConversation";
        public const string SkillButton = "SkillButton";
        public const string WaitForConversationResult = "WaitForConversationResult";
        public const string Selfie = "Selfie";
        public const string Generic = "Generic";
        public const string ConnectToFacebook = "ConnectToFacebook";
        public const string PartyOutfit = "PartyOutfit";
        public const string ReloadScene = "ReloadScene";
        public const string DailyBonusHudBox = "DailyBonusHudBox";
        public const string DailyBonusPanelHands = "DailyBonusPanelHands";
        public const string GoVisit = "GoVisit";
        public const string VisitSelfie = "VisitSelfie";
        public const string Borrow = "Borrow";
        public const string CreatePartyTapPartyBtn = "CreatePartyTapPartyBtn";
        public const string CreatePartyTapStepBtn = "CreatePartyTapStepBtn";
        public const string CreatePartyInviteFriends = "CreatePartyInviteFriends";
        public const string CreatePartyStartParty = "CreatePartyStartParty";

        public const string CreatePartyCollectMissionReward = "CreatePartyCollectMissionReward";
        
    }

    [Serializable]
    public class TutorialStepConfigData : IConfigData
    {
        /// <summary>
        /// Empty by default, like every string field here, so a record built without data prints
        /// empty text rather than null.
        /// </summary>
        public string id = String.Empty;
        public bool isLocal = false;

        public string tutorialId = String.Empty;
        /// <summary>
        /// Starts at 0, and ToLogString prints it after tutorialId as "tutorialId.index".
        /// </summary>
        public int index = 0;
        public bool isCheckpoint = false;

        public string scene = String.Empty;

        public string type = String.Empty;
        public string target = String.Empty;

        public string helpConversationId = String.Empty;
        public string helpTextId = String.Empty;
        public bool showHelpHand = false;

        /// <summary>
        /// These three lists have no initializer and stay null until filled. ToLogString prints "no
        /// items" for a null list, and callers that loop over the lists must check for null first.
        /// </summary>
        public List<string> hiddenUIElements;
        public List<string> disabledUIElements;
        public List<string> enabledUIElements;

        public bool scrollable = false;

        /// <summary>
        /// Mission ids linked to the start and end of this step; empty means none is set.
        /// </summary>
        public string missionStartId = String.Empty;
        public string missionEndId = String.Empty;

        public string GetTableName()
        {
            return "tutorial_step_config";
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
        /// Example: tutorialId "intro", index 2 and id "s5" start the line as "{ TutorialStep:
        /// [intro.2 = s5] type=...". Each list item is followed by a comma, so ["a","b"] prints as
        /// "a,b,". scene and isCheckpoint are not included in the output.
        /// </summary>
        public string ToLogString()
        {
            return "{ TutorialStep: [" + tutorialId + "." + index + " = " + id + 
                   "] type=\"" + type +
                   "\" target=\"" + target +
                   "\" scrollable=\"" + scrollable +
                   "\" missionStartId=\"" + missionStartId +
                   "\" missionEndId=\"" + missionEndId +
                   "\" helpConversationId=\"" + helpConversationId  +
                   "\" helpTextId=\"" + helpTextId +
                   "\" showHelpHand=\"" + showHelpHand +
                   "\" hiddenUIElements: [" + (hiddenUIElements != null ? hiddenUIElements.Aggregate(string.Empty, (text, next) => { return text + next + ","; }) : "no items") +
                   "]disabledUIElements: [" + (disabledUIElements != null ? disabledUIElements.Aggregate(string.Empty, (text, next) => { return text + next + ","; }) : "no items") +
                   "]enabledUIElements: [" + (enabledUIElements != null ? enabledUIElements.Aggregate(string.Empty, (text, next) => { return text + next + ","; }) : "no items") +
                   "]}";
        }

        /// <summary>
        /// Value fields and immutable strings are copied. The three UI element lists are copied as
        /// references, so adding to or removing from a list on the clone also changes the original.
        /// </summary>
        public IConfigData Clone()
        {
            var ret = new TutorialStepConfigData();
            ret.id = id;
            ret.isLocal = isLocal;
            ret.tutorialId = tutorialId;
            ret.index = index;
            ret.isCheckpoint = isCheckpoint;
            ret.scene = scene;
            ret.type = type;
            ret.target = target;
            ret.helpConversationId = helpConversationId;
            ret.helpTextId = helpTextId;
            ret.showHelpHand = showHelpHand;
            ret.hiddenUIElements = hiddenUIElements;
            ret.disabledUIElements = disabledUIElements;
            ret.enabledUIElements = enabledUIElements;
            ret.scrollable = scrollable;
            ret.missionStartId = missionStartId;
            ret.missionEndId = missionEndId;
            return ret;
        }
    }
}
