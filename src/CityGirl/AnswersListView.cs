using System;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Answer rows of any answer view; forwards each row's selection as one list-level event.
	/// </summary>
	public class AnswersListView : GenericViewList<AnswerBaseView, AnswerBaseData, string>
	{
		public event Action<AnswerBaseData> SelectEvent = delegate (AnswerBaseData s) { };

		public int Count
		{
			get { return ItemList.Count; }
		}

		protected override void OnItemAdded(AnswerBaseView itemView, UnityEngine.GameObject itemGo)
		{
			base.OnItemAdded(itemView, itemGo);
			itemView.SelectEvent += OnSelect;
		}

		protected override void OnItemRemoved(AnswerBaseView itemView, UnityEngine.GameObject itemGo)
		{
			base.OnItemRemoved(itemView, itemGo);
			itemView.SelectEvent -= OnSelect;
		}

		void OnSelect(AnswerBaseData data)
		{
			SelectEvent(data);
		}
	}
}
