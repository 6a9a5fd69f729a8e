/*
 * Drives a timed, Animator-based rating bubble for the visited player. With visit data and a
 * permitted vote, a hint appears 2.5 seconds after registration. Clicking the hint expands the
 * bubble, and OnExpansionDone waits a second before showing the question. Selecting a rating
 * records it immediately, shows the reply text a second later, and after three seconds raises
 * OnConversationDoneEvent and shows the prize.
 */
namespace TabTale.CityGirl {
	using UnityEngine;

	public class VisitConversationView : GameView {
		private const string animTriggerBubbleExpansion = "BubbleExpansion";
		private const string animTriggerShowQuestion = "ShowQuestion";
		private const string animTriggerHideAnswers = "HideAnswers";
		private const string animTriggerBubbleExit = "BubbleExit";

		public ConversationTitleView titleView;
		public GameObject prize;

        public GameObject hint;
        public GameObject conversationContainer;

        public event System.Action OnConversationDoneEvent = delegate() { };

		public enum State {
			collapsed = 0,
			question,
			reply,
			prize,
			done,
			animating
		}
		State _state;

		#region DI

		[Inject]
		public RatingSharedModel ratingModel { get; set; }

		[Inject]
		public RewardConfigModel rewardModel { get; set; }

		[Inject]
		public VisitService visitService { get; set; }

		[Inject]
		public TextConfigModel textsModel { get; set; }

		#endregion DI

		string _friendId;
        private Animator anim;
        int _selectedRating;
        
        protected override void Awake() {
            base.Awake();
            anim = GetComponent<Animator>();
        }

        protected override void OnRegister() {
			base.OnRegister();
			// Runs before the early exits, so hint, bubble and prize start hidden in every case.
			InitViews();

			if (visitService.VisitData == null) {
				HideConversation();
				return;
			}
			_friendId = visitService.VisitData.PlayerId;
			if (!ratingModel.CanVoteForPlayer(_friendId)) {
				HideConversation();
				return;
			}

			_state = State.collapsed;

            // Invoke finds methods by name, so renaming ShowHint, ShowReply or TriggerPrize
            // silently stops these delayed calls.
            Invoke("ShowHint", 2.5f);
        }

		void HideConversation() {
			// Listeners are notified before the object is deactivated.
			OnConversationDoneEvent();
			gameObject.SetActive(false);
		}

		void InitViews() {
            hint.SetActive(false);
            conversationContainer.SetActive(false);
            prize.SetActive(false);
		}

		void ShowHint() {
			hint.SetActive(true);
		}

        public void OnHintClicked() {
            // Only a click in the collapsed state starts the expansion; once the state has moved
            // on, later clicks are ignored.
            if (_state != State.collapsed) {
                return;
            }

            SetQuestionState();
            anim.SetTrigger(animTriggerBubbleExpansion);
        }

        public void OnExpansionDone() {
            LeanTween.delayedCall(1f, ShowQuestionAnimation);
		}
        
        void ShowQuestionAnimation() {
            anim.SetTrigger(animTriggerShowQuestion);
        }

        protected override void OnUnRegister() {
            base.OnUnRegister();
        }

        void SetQuestionState() {
            _state = State.question;
            conversationContainer.SetActive(true);
        }

        public void OnSelectedAnswer(int rating) {
			_state = State.reply;
            _selectedRating = rating;
            anim.SetTrigger(animTriggerHideAnswers);
            // The reply and prize timers both start here, so the prize follows the reply by two
            // seconds.
            Invoke("ShowReply", 1f);

			ratingModel.GiveRating(_friendId, rating);
            Invoke("TriggerPrize", 3f);
        }

        void ShowReply() {
            UpdateMessageBodyByRating(_selectedRating);
        }

        void TriggerPrize() {
            OnConversationDoneEvent();
            _state = State.prize;
            prize.SetActive(true);
            anim.SetTrigger(animTriggerBubbleExit);
        }

        void UpdateMessageBodyByRating(int rating) {
            // Reads the visit data again, so VisitData must still be set when the reply is shown.
            float rateAverage = (float)visitService.VisitData.Rating.visitAverage;
            string replyText = CalcReplyByAvarageScoreAndRating(rateAverage, rating);
            string text = textsModel.GetText(replyText, string.Empty);
            titleView.SetMessageBody(text);
        }

        /// <summary>
        /// Uses the same key scheme as the controller: an average of at most 500 picks B, so rating
        /// 0 with average 500 gives Rating Reply 0 B.
        /// </summary>
        string CalcReplyByAvarageScoreAndRating(float avarageScore, int rating) {
            return "Rating Reply " + rating + (avarageScore <= 500 ? " B" : " A");
        }
	}
}
