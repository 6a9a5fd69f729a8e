// Stand-in prefabs for the mission area (see Prefabs.cs): the phone call modal, with its caller and line texts and an
// answers list whose items are blank answer buttons.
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
    }
}
