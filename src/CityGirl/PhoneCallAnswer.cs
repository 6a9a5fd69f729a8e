/*
 * Shows one conversation answer per button and passes a clicked answer's data up to one list-level
 * event. PhoneCallAnswer keeps the data given to SetData and raises it on click.
 * PhoneCallAnswersList subscribes to each item as it is added and unsubscribes when it is removed.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace TabTale.CityGirl {
	public class PhoneCallAnswer : MonoBehaviour, IGenericListData<ConversationButtonData> {

		public Text contectTxt;
		/// <summary>
		/// Starting with an empty handler means the event can be raised without a null check, even
		/// with no subscribers.
		/// </summary>
		public event Action<ConversationButtonData> OnAnswerSelectEvent = t => {};

		private ConversationButtonData _data;

		public void SetData(ConversationButtonData data) {
			_data = data;
			contectTxt.text = data.text;
		}

		public void OnClick() {
			// Raises the data from the last SetData call, or null if SetData was never called.
			OnAnswerSelectEvent(_data);
		}

	}

	public class PhoneCallAnswersList : GenericViewList<PhoneCallAnswer, ConversationButtonData>
	{
		public event Action<ConversationButtonData> OnAnswerSelectEvent = t => { };

		protected override void OnItemAdded(PhoneCallAnswer itemView, GameObject itemGo)
		{
			base.OnItemAdded(itemView, itemGo);
			itemView.OnAnswerSelectEvent += OnAnswerSelect;
		}

		protected override void OnItemRemoved(PhoneCallAnswer itemView, GameObject itemGo)
		{
			base.OnItemRemoved(itemView, itemGo);
			// Unsubscribing stops removed items from still forwarding their clicks through this
			// list.
			itemView.OnAnswerSelectEvent -= OnAnswerSelect;
		}

		void OnAnswerSelect(ConversationButtonData data)
		{
			OnAnswerSelectEvent(data);
		}
	}

	class PhoneCallAnswersView : MonoBehaviour 
	{
		public AnswersListView list; 
		public Text titleTxt;
	}

}
