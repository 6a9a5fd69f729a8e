/*
 * One guest slot in a party scene. Init stores the shown avatar and the guest data and activates
 * the slot. The name tag, style rank, topic roulette and conversation bubbles all read that data.
 * When its conversation expands, the slot moves forward along z and raises
 * OnOpenConversationEvent. When the bubble's withdraw completes, it moves back and raises
 * OnCloseConversationEvent. Awake subscribes to the conversation and its layout view, and
 * OnDestroy removes those same handlers.
 */
namespace TabTale.CityGirl
{
    using UnityEngine;
    using System;
    using TabTale.CityGirl.AvatarSystem;
    using UnityEngine.UI;
    using Random = UnityEngine.Random;

    public class PartyAvatar : MonoBehaviour
    {
        public Transform placeHolder;
        public ConversationView conversation;
        public GameObject nameTag;
        public PartyGuestRankView guestRankView;
        public Transform giftPlaceHolder;
        public PartyRouletteBubble roulette;
        /// <summary>
        /// Added to z on expand and subtracted on withdraw completion, so one matched expand and
        /// withdraw leaves the position where it started.
        /// </summary>
        public float conversationDeltaZ;

        /// <summary>
        /// Cached in Awake so that OnDestroy unsubscribes from the same layout view instance it
        /// subscribed to.
        /// </summary>
        private ConversationLayoutView _conversationLayout;
        public event Action OnOpenConversationEvent = delegate { };
        public event Action OnCloseConversationEvent = delegate { };
        public PartyGuestData data { get; set; }
        public PlayerAvatar avatar { get; set; }

        private void Awake()
        {
            _conversationLayout = conversation.layoutView;
            conversation.ExpandEvent += OnExpand;
            _conversationLayout.WithdrawCompleteEvent += OnWithdrawComplete;
        }

        private void OnExpand()
        {
            var pos = gameObject.transform.position;
            pos.z += conversationDeltaZ;
            gameObject.transform.position = pos;
            OnOpenConversationEvent();
        }

        private void OnWithdrawComplete()
        {
            var pos = gameObject.transform.position;
            pos.z -= conversationDeltaZ;
            gameObject.transform.position = pos;
            OnCloseConversationEvent();
        }

        /// <summary>
        /// Must run before any method that reads data (name tag, rank, roulette, conversations);
        /// those dereference data without a null check.
        /// </summary>
        public void Init(PlayerAvatar avatar, PartyGuestData data)
        {
            this.avatar = avatar;
            this.data = data;
            gameObject.SetActive(true);
        }

        public void DebugShowNameTag()
        {
            if (nameTag != null)
            {
                nameTag.SetActive(true);
                var text = nameTag.GetComponentInChildren<Text>();
                text.text = data.name;
                text.color = GetRandomColor();
            }
        }

        /// <summary>
        /// Rerolls by recursion whenever all three channels fall below 0.5, which keeps the name
        /// text away from dark colors. For example, (0.2, 0.4, 0.1) is rejected, but (0.6, 0.1,
        /// 0.1) is accepted. Each roll is rejected with chance 1/8.
        /// </summary>
        private Color GetRandomColor()
        {
            var color = new Color(Random.value, Random.value, Random.value);
            if (color.r < 0.5f && color.g < 0.5f && color.b < 0.5f)
            {
                return GetRandomColor();
            }

            return color;
        }

        public void ShowRank()
        {
            guestRankView.SetRank(data.styleRank);
        }

        public void HideRank()
        {
            guestRankView.Hide();
        }

        public void InitTopicAnswer(string topicIcon, bool isCorrect)
        {
            roulette.Init(topicIcon, data.name, isCorrect);
            roulette.Show();
        }

        /// <summary>
        /// Answer order is yes (carrying the price), then the optional rewarded-video answer, then
        /// no (with amount -1). The bubble is shown expanded straight away.
        /// </summary>
        public void ShowContinueConversation(int price, string continueText, bool hasRewardedVideo = false)
        {
            var chat = new ConversationData();
            chat.header.text = data.name;
            chat.header.allowDefaultImages = true;
            chat.question.text = continueText;
            chat.answers.Add(new AnswerAmountData("yes", price, "Conversation/YesAnswer"));
            if (hasRewardedVideo)
            {
                chat.answers.Add(new AnswerBaseData("video", "Conversation/VideoAnswer", "JumpToLine"));
            }

            chat.answers.Add(new AnswerAmountData("no", -1, "Conversation/NoAnswer"));
            conversation.SetData(chat).Expand();
        }

        /// <summary>
        /// Unlike the continue prompt, this bubble is shown collapsed rather than expanded.
        /// </summary>
        public void ShowInviteFriend(string title = "Add me as friend?")
        {
            var chat = new ConversationData();
            chat.header.text = data.name;
            chat.header.allowDefaultImages = true;
            chat.question.text = title;
            chat.answers.Add(new AnswerBaseData("yes", "Conversation/YesAnswer", "JumpToLine"));
            chat.answers.Add(new AnswerBaseData("no", "Conversation/NoAnswer", "JumpToLine"));
            conversation.SetData(chat).Collapse();
        }

        private void OnDestroy()
        {
            conversation.ExpandEvent -= OnExpand;
            _conversationLayout.WithdrawCompleteEvent -= OnWithdrawComplete;
        }
    }
}
