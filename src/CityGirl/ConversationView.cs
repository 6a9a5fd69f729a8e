using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	/// <summary>
	/// A speech bubble over a character. Collapsed it shows only that the character talks; a tap
	/// (OnCollapsedClick) or Expand shows the line and its answers. Choosing an answer sends
	/// AnswerSelectedEvent.
	/// </summary>
	public class ConversationView : GameView
	{
		public ConversationLayoutView layoutView;
		public AnswersListView answersList;
		public Text titleTxt;
		public Text questionTxt;
		public GameObject titleImage;
		public GameObject questionImage;
		public GameObject collapsedGo;
		public GameObject expandedGo;
		public GameObject mask;

		private Action<AnswerBaseData> _answerSelectedEvent = delegate { };
		public event Action<AnswerBaseData> AnswerSelectedEvent
		{
			add { _answerSelectedEvent += value; }
			remove { _answerSelectedEvent -= value; }
		}

		private Action _expandEvent = delegate { };
		public event Action ExpandEvent
		{
			add { _expandEvent += value; }
			remove { _expandEvent -= value; }
		}

		private Action _collapsedClickEvent = delegate { };
		public event Action CollapsedClickEvent
		{
			add { _collapsedClickEvent += value; }
			remove { _collapsedClickEvent -= value; }
		}

		public void SetTitle(string title)
		{
			if (titleTxt != null)
				titleTxt.text = title;
		}

		/// <summary>
		/// An empty header keeps the title set by SetTitle. The answers replace the previous ones.
		/// </summary>
		public ConversationView SetData(ConversationData data)
		{
			if (!string.IsNullOrEmpty(data.header.text))
				SetTitle(data.header.text);
			titleImage.SetActiveSafe(data.header.allowDefaultImages);
			if (questionTxt != null)
				questionTxt.text = data.question.text;
			questionImage.SetActiveSafe(data.question.allowDefaultImages);

			answersList.SelectEvent -= OnAnswerSelected;
			answersList.Reset();
			foreach (var answer in data.answers)
			{
				answersList.LoadPrefab(answer.prefabPath);
				answersList.AddItem(answer);
			}
			answersList.SelectEvent += OnAnswerSelected;
			return this;
		}

		public void Expand()
		{
			Show(true);
			_expandEvent();
		}

		public void Collapse()
		{
			Show(false);
		}

		/// <summary>
		/// Called by the collapsed bubble's button.
		/// </summary>
		public void OnCollapsedClick()
		{
			_collapsedClickEvent();
			Expand();
		}

		/// <summary>
		/// Takes the bubble away; the layout view tells when it is gone.
		/// </summary>
		public void Hide()
		{
			layoutView.Withdraw();
		}

		public void HideMask()
		{
			mask.SetActiveSafe(false);
		}

		private void Show(bool expanded)
		{
			gameObject.SetActive(true);
			layoutView.Show();
			collapsedGo.SetActiveSafe(!expanded);
			expandedGo.SetActiveSafe(expanded);
			mask.SetActiveSafe(expanded);
		}

		private void OnAnswerSelected(AnswerBaseData answer)
		{
			_answerSelectedEvent(answer);
		}

		protected override void OnDestroy()
		{
			if (answersList != null)
				answersList.SelectEvent -= OnAnswerSelected;
			base.OnDestroy();
		}
	}
}
