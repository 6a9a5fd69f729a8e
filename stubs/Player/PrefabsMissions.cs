// Stand-in prefabs for the mission and phone area (see Prefabs.cs): the phone call modal (caller and line texts, an
// answers list of blank answer buttons), the phone modal (one blank panel per screen), the options modal (the sound
// and music toggles), the conversation answer rows (text; text with cost and reward boxes) and the task picker.
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildPhoneCall()
        {
            var view = Prefab("PhoneCall/PhoneCall", typeof(PhoneCallView)).GetComponent<PhoneCallView>();
            view.callerTxt = Child<Text>(view.gameObject, "Caller");
            view.conversation = Child<PhoneCallConversation>(view.gameObject, "Conversation");
            view.conversation.contentTxt = Child<Text>(view.conversation.gameObject, "Content");
            view.answersList = Child<PhoneCallAnswersList>(view.gameObject, "Answers");
            var answer = new GameObject("Answer", typeof(PhoneCallAnswer)).GetComponent<PhoneCallAnswer>();
            answer.contectTxt = Child<Text>(answer.gameObject, "Text");
            view.answersList.prefabData.itemPrefab = answer.gameObject;
        }

        private static void BuildPhone()
        {
            var p = Prefab("Phone/nPhoneModal", typeof(PhoneScreensManager), typeof(PhoneModalView));
            p.GetComponent<PhoneModalView>().closeButton = Child<Button>(p, "Close");
            var names = System.Enum.GetNames(typeof(PhoneModalView.Screens));
            var screens = p.GetComponent<PhoneScreensManager>().screens = new GameObject[names.Length];
            for (int i = 0; i < names.Length; ++i)
                screens[i] = Child<PhonePanelView>(p, names[i]).gameObject;
        }

        private static void BuildOptions()
        {
            var p = Prefab("Options/OptionsModal");
            foreach (var type in new[] { SoundToggle.Types.Sfx, SoundToggle.Types.BgMusic })
            {
                var sound = Child<SoundToggle>(p, type.ToString());
                sound.type = type;
                sound.toggle = sound.gameObject.AddComponent<GoToggle>();
            }
        }

        private static void BuildConversationAnswers()
        {
            var text = Prefab("Conversation/AnswerText", typeof(AnswerTextView));
            text.GetComponent<AnswerTextView>().bodyTxt = Child<Text>(text, "Body");
            var p = Prefab("Conversation/AnswerCostAndReward", typeof(AnswerCostAndRewardView));
            var answer = p.GetComponent<AnswerCostAndRewardView>();
            answer.bodyTxt = Child<Text>(p, "Body");
            answer.reward = Child<RewardBoxView>(p, "Reward");
            answer.cost = Child<CostBoxView>(p, "Cost");
            answer.cost.amountTxt = Child<Text>(answer.cost.gameObject, "Amount");
        }

        /// <summary>The picker of a scene's tasks that a scene button shows: its list and a button row with the task's name.</summary>
        private static void BuildTaskSelectionPanel()
        {
            var view = Prefab("Map/TaskSelectionPanel", typeof(RectTransform), typeof(TaskSelectionView)).GetComponent<TaskSelectionView>();
            view.jobListView = Child<TaskSelectionListView>(view.gameObject, "Tasks");
            var button = new GameObject("Task", typeof(TaskSelectionButtonView), typeof(Button));
            button.GetComponent<TaskSelectionButtonView>().uiJobName = Child<Text>(button, "Name");
            view.jobListView.prefabData.itemPrefab = button;
        }
    }
}
