/*
 * Runs a one-question rating conversation with the player being visited. On registration it ends
 * at once when there is no visit data or the rating model refuses a vote; otherwise it shows three
 * scored answers. Choosing one records the rating, swaps in a reply with a single Ok answer and
 * shows the gift. Choosing Ok hides the view and raises OnConversationDoneEvent.
 */
namespace TabTale.CityGirl {
    using UnityEngine;
    using System.Collections.Generic;

	public class VisitConversationController : GameView {
		const string RatingAnswerA = "RatingAnswerA";
		const string RatingAnswerB = "RatingAnswerB";
		const string RatingAnswerC = "RatingAnswerC";
		const string RatingAnswerOK = "RatingAnswerOK";

		public ConversationView conversationView;
		public GameObject gift;
		public Transform avatarTransform;

		public event System.Action OnConversationDoneEvent = delegate() { };
		/// <summary>
		/// Decides how HandleAnswerSelectedEvent treats a selection; SetConverstaionQuestion sets
		/// it to question and SetConversationAnswer sets it to response.
		/// </summary>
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

		[Inject]
		public RelationSharedModel relationModel { get; set; }

		#endregion DI

		#region Types

		public enum State {
			question,
			response,
			prize
		}

		public struct VisitConversationAnswer {
			public string textKey;
			public int score;
			public string id;
			public VisitConversationAnswer (string id, string textKey, int score) {
				this.id = id;
				this.score = score;
				this.textKey = textKey;
			}
		}

		#endregion Types

		string _friendId;
		int _selectedRating;
		/// <summary>
		/// Maps each answer id to its text key and score; rebuilt each time the question is set,
		/// and read back using the selected answer's result as the key.
		/// </summary>
		Dictionary<string, VisitConversationAnswer> _conversationAnswersDict;

		protected override void OnRegister() {
			base.OnRegister();
			if (visitService.VisitData == null) {
				HideConversation();
				return;
			}
			_friendId = visitService.VisitData.PlayerId;
			if (!ratingModel.CanVoteForPlayer(_friendId)) {
				HideConversation();
				return;
			}

			conversationView.AnswerSelectedEvent += HandleAnswerSelectedEvent;
			SetConverstaionQuestion();
		}

		void InitAnswersDataArray() {
			_conversationAnswersDict = new Dictionary<string, VisitConversationAnswer>();

			// Ids double as text keys. The scores are 1000, 500 and 0, and the chosen score is
			// sent to the rating model and used in the reply key.
			VisitConversationAnswer answer = new VisitConversationAnswer(RatingAnswerA, RatingAnswerA, 1000);
			_conversationAnswersDict.Add(answer.id, answer);

			answer = new VisitConversationAnswer(RatingAnswerB, RatingAnswerB, 500);
			_conversationAnswersDict.Add(answer.id, answer);

			answer = new VisitConversationAnswer(RatingAnswerC, RatingAnswerC, 0);
			_conversationAnswersDict.Add(answer.id, answer);
		}

		void HandleAnswerSelectedEvent(AnswerBaseData data) {
			switch (_state) {
				case State.question:
					// The result must be one of the three rating ids. The Ok answer is only
					// offered in response state, where no lookup happens.
					_selectedRating = _conversationAnswersDict[data.result].score;
					ratingModel.GiveRating(_friendId, _selectedRating);
					SetConversationAnswer();
					ShowGift();
					break;
				case State.response:
					HideConversation();
					break;
				default:
					break;
			}
		}

		void SetConverstaionQuestion() {
			_state = State.question;
			ConversationData data = new ConversationData();
			data.header.text = relationModel.GetSharedItem(_friendId).name;
			data.header.allowDefaultImages = true;
			data.question.text = textsModel.GetText("RatingQuestion", string.Empty);
			data.question.allowDefaultImages = false;

			InitAnswersDataArray();
			foreach (var pair in _conversationAnswersDict) {
				string text = textsModel.GetText(pair.Value.textKey, string.Empty);
				data.answers.Add(new AnswerTextData(pair.Value.id, text, "JumpToLine", string.Empty));
			}				

			conversationView.SetData(data).Collapse();
		}

		void SetConversationAnswer() {
			_state = State.response;
			float rating = (float)visitService.VisitData.Rating.visitAverage;
			string replyText = CalcReplyByAvarageScoreAndRating(rating, _selectedRating);
			string text = textsModel.GetText(replyText, string.Empty);

			ConversationData data = new ConversationData();
			data.header.text = relationModel.GetSharedItem(_friendId).name;
			data.header.allowDefaultImages = true;
			data.question.text = text;
			data.question.allowDefaultImages = false;

			data.answers.Add(new AnswerTextData(RatingAnswerOK, "Ok", "JumpToLine", string.Empty));
			conversationView.SetData(data).Expand();
		}

		/// <summary>
		/// Builds a text key from the chosen score and whether the average is at most 500: score
		/// 500 with average 320 gives Rating Reply 500 B, and score 1000 with average 500.5 gives
		/// Rating Reply 1000 A.
		/// </summary>
		string CalcReplyByAvarageScoreAndRating(float avarageScore, int rating) {
			return "Rating Reply " + rating + (avarageScore <= 500 ? " B" : " A");
		}

		/// <summary>
		/// Hides first, then notifies listeners, including on the early exits in OnRegister.
		/// </summary>
		void HideConversation() {
			conversationView.Hide();
			OnConversationDoneEvent();
		}

		void ShowGift() {
			gift.SetActive(true);
			GiveRewardBtn giftBtn = gift.GetComponentInChildren<GiveRewardBtn>();
			giftBtn.Init("Visit");
		}

		protected override void OnUnRegister() {
			// Also runs after an early exit from OnRegister; removing a handler that was never
			// subscribed does nothing.
			conversationView.AnswerSelectedEvent -= HandleAnswerSelectedEvent;
			base.OnUnRegister();
		}
	}
}
