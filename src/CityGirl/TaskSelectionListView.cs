/*
 * A list of task buttons that re-raises each button's selection through its own
 * OnTaskSelectedEvent. It subscribes when a button is added and unsubscribes when the button is
 * removed.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TaskSelectionListView : GenericViewList<TaskSelectionButtonView, TaskData>
    {
        /// <summary>
        /// Starts with an empty handler, so it can be raised with no subscribers.
        /// </summary>
        public event Action<TaskData> OnTaskSelectedEvent = (t) => { };
        protected override void OnItemAdded(TaskSelectionButtonView itemView, GameObject itemGo)
        {
            base.OnItemAdded(itemView, itemGo);
            itemView.OnTaskSelectedEvent += OnTaskSelected;
        }

        protected override void OnItemRemoved(TaskSelectionButtonView itemView, GameObject itemGo)
        {
            base.OnItemRemoved(itemView, itemGo);
            itemView.OnTaskSelectedEvent -= OnTaskSelected;
        }

        private void OnTaskSelected(TaskData obj)
        {
            OnTaskSelectedEvent(obj);
        }
    }
}
