/*
 * Forwards events from each task item view to list-level events. Handlers attach when an item is
 * added and detach when it is removed, so removed items stop forwarding. Collect, fail and button
 * clicks are forwarded without saying which item sent them. Text clicks pass along that item's
 * TaskData.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl{

	public class SideMissionTaskList : GenericViewList<SideMissionTaskView,TaskData,string>{

		/// <summary>
		/// Starting with empty delegates lets the relay handlers raise these events with no
		/// listeners attached.
		/// </summary>
		public event Action OnCollectRewardEvent = delegate { };
		public event Action OnFailedEvent = delegate { };
		public event Action<TaskData> TextClickedEvent = delegate { };
		public event Action ButtonClickedEvent = delegate { };

		protected override void OnItemAdded (SideMissionTaskView itemView, GameObject itemGo){
			base.OnItemAdded (itemView, itemGo);
			itemView.OnCollectRewardEvent += OnCollectClick;
			itemView.OnFailedEvent += OnFailedClick;
			itemView.TextClickedEvent += HandleTextClickedEvent;
			itemView.OnButtonClickedEvent += HandleButtonClicked;
		}

		protected override void OnItemRemoved (SideMissionTaskView itemView, GameObject itemGo){
			base.OnItemRemoved (itemView, itemGo);
			itemView.OnCollectRewardEvent -= OnCollectClick;
			itemView.OnFailedEvent -= OnFailedClick;
			itemView.TextClickedEvent -= HandleTextClickedEvent;
			itemView.OnButtonClickedEvent -= HandleButtonClicked;
		}

		private void HandleButtonClicked ()
		{
			ButtonClickedEvent ();
		}

		private void OnCollectClick (){
			OnCollectRewardEvent ();	
		}
		
		private void OnFailedClick (){
			OnFailedEvent ();	
		}

		private void HandleTextClickedEvent (TaskData obj){
			TextClickedEvent ( obj );
		}
	}
}
