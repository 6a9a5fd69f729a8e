/*
 * SetData loads the conversation, sorts its lines and shows the first one. Each answer goes
 * through OnAnswerSelected, which either buys its cost first or goes straight to DoAnswer, and
 * DoAnswer shows another line or ends the call. _lineIndex is a position in the sorted list, while
 * JumpToLine looks lines up by their index field. EndCall acts once, and the modal's close
 * completion then dispatches PhoneCallClosedSignal.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The "PhoneCall/PhoneCall" modal: the mission's start conversation as a phone call. Each line
	/// shows the caller and the text, with the line's answers (an "Ok" when it has none). A "Result"
	/// answer, or passing the last line, ends the call: PhoneCallDoneSignal carries the conversation
	/// and the result, then the modal closes. Answers with a cost are bought first; answers with a
	/// reward give it.
	/// </summary>
	public class PhoneCallView : BaseModalView, IModalDataReciver<MissionData>
	{
		public Text callerTxt;
		public PhoneCallConversation conversation;
		public PhoneCallAnswersList answersList;

		[Inject]
		public ConversationConfigModel conversationConfigModel { get; set; }

		[Inject]
		public NpcConfigModel npcConfigModel { get; set; }

		[Inject]
		public PlayerStateModel playerStateModel { get; set; }

		[Inject]
		public PurchaseRequestSignal purchaseRequestSignal { get; set; }

		[Inject]
		public PurchaseResponseSignal purchaseResponseSignal { get; set; }

		[Inject]
		public CreateRewardRequestSignal createRewardRequestSignal { get; set; }

		[Inject]
		public PhoneCallDoneSignal phoneCallDoneSignal { get; set; }

		[Inject]
		public PhoneCallClosedSignal phoneCallClosedSignal { get; set; }

		private string _convId;
		private List<ConversationItemData> _lines;
		private int _lineIndex;
		private ConversationButtonData _pendingAnswer;
		private bool _done;

		public void SetData(MissionData mission)
		{
			_convId = mission.GetConfig().startConvId;
			var conv = conversationConfigModel.GetConfig(_convId);
			// The lines are ordered by their index field, not by their stored order; a missing
			// conversation gives an empty list.
			_lines = conv != null ? conv.lines.OrderBy(line => line.index).ToList() : new List<ConversationItemData>();
			if (_lines.Count == 0)
			{
				// With no lines the call ends at once with an empty result.
				EndCall(string.Empty);
				return;
			}
			ShowLine(0);
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			answersList.OnAnswerSelectEvent += OnAnswerSelected;
		}

		protected override void RemoveListeners()
		{
			answersList.OnAnswerSelectEvent -= OnAnswerSelected;
			purchaseResponseSignal.RemoveListener(OnPurchaseResponse);
			base.RemoveListeners();
		}

		private void ShowLine(int index)
		{
			_lineIndex = index;
			var line = _lines[index];
			var npc = npcConfigModel.GetConfig(line.character, false);
			// The NPC config's name is used when line.character finds one; otherwise the line's
			// own title.
			callerTxt.text = npc != null ? npc.name : line.title;
			conversation.contentTxt.text = line.text.Replace("{PlayerName}", playerStateModel.GetName());

			var buttons = line.Buttons();
			if (buttons.IsNullOrEmpty())
			{
				buttons = new List<ConversationButtonData> { new ConversationButtonData { text = "Ok", type = "JumpToLine" } };
			}
			answersList.Reset();
			answersList.AddItems(buttons);
		}

		private void OnAnswerSelected(ConversationButtonData answer)
		{
			// Taps are ignored once the call has ended and while a purchase awaits its response,
			// so one answer cannot be bought twice.
			if (_done || answer == null || _pendingAnswer != null)
				return;
			if (answer.cost != null && answer.cost.IsValid())
			{
				_pendingAnswer = answer;
				// AddOnce drops the listener after the first response; RemoveListeners also drops
				// it if the view goes away before any response.
				purchaseResponseSignal.AddOnce(OnPurchaseResponse);
				purchaseRequestSignal.Dispatch(new List<CostData> { answer.cost }, "PhoneCallAnswer");
				return;
			}
			DoAnswer(answer);
		}

		private void OnPurchaseResponse(bool didPurchase)
		{
			var answer = _pendingAnswer;
			_pendingAnswer = null;
			// A purchase that did not go through leaves the same line on screen, so the player can
			// choose again.
			if (didPurchase && answer != null)
				DoAnswer(answer);
		}

		private void DoAnswer(ConversationButtonData answer)
		{
			// The reward is requested before the answer's type is handled, so a Result answer
			// still gives its reward.
			if (!string.IsNullOrEmpty(answer.rewardId))
				createRewardRequestSignal.Dispatch(answer.rewardId, transform.position, false);

			switch (answer.type)
			{
				case "Result":
					EndCall(answer.result);
					break;
				case "JumpToLine":
					// With lines indexed 10, 20 and 30 at positions 0, 1 and 2, a value of 20
					// shows position 1; a value that matches no line moves on to the next line.
					int newLine = _lines.FindIndex(item => item.index == answer.value);
					if (newLine != -1)
						ShowLine(newLine);
					else
						NextLine();
					break;
				default:
					NextLine();
					break;
			}
		}

		private void NextLine()
		{
			// With three lines and position 2 showing, 3 >= 3 ends the call with an empty result.
			if (_lineIndex + 1 >= _lines.Count)
				EndCall(string.Empty);
			else
				ShowLine(_lineIndex + 1);
		}

		private void EndCall(string result)
		{
			// This guard keeps the done signal and the close from firing twice when SetData or an
			// answer reaches EndCall again.
			if (_done)
				return;
			_done = true;
			phoneCallDoneSignal.Dispatch(new PhoneCallDoneData { conversationId = _convId, answer = result });
			CloseModalView();
		}

		protected override void OnModalCloseComplete()
		{
			base.OnModalCloseComplete();
			// The closed signal waits for the close to complete, whereas the done signal went out
			// when the call ended.
			phoneCallClosedSignal.Dispatch();
		}
	}
}
