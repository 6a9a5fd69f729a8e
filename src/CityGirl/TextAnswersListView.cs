/*
 * Relays selection from every answer row to one list-level SelectEvent. Each row is subscribed as
 * it is added and unsubscribed on removal, so removed rows no longer reach listeners.
 */
namespace TabTale.CityGirl {
    using System;

    public class TextAnswersListView : GenericViewList<AnswerTextView, AnswerTextData, string> {
        public event Action<AnswerBaseData> SelectEvent = delegate (AnswerBaseData s) { };

        protected override void OnItemAdded(AnswerTextView itemView, UnityEngine.GameObject itemGo) {
            base.OnItemAdded(itemView, itemGo);
            itemView.SelectEvent += OnSelect;
        }

        protected override void OnItemRemoved(AnswerTextView itemView, UnityEngine.GameObject itemGo) {
            base.OnItemRemoved(itemView, itemGo);
            itemView.SelectEvent -= OnSelect;
        }

        void OnSelect(AnswerBaseData data) {
            SelectEvent(data);
        }
    }
}
