/*
 * Generic list of theme items that passes each item's click on as onItemClicked. It subscribes
 * when an item is added and unsubscribes when it is removed, so pooled or removed views stop
 * reporting. DisableItems freezes every item except one.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl
{
	public class ThemesItemListView : GenericViewList<ThemeItemView, EventFeatureData, string>
	{
		public event Action<EventFeatureData> onItemClicked = delegate{};
		
		protected override void OnItemAdded (ThemeItemView itemView, GameObject itemGo)
		{
			base.OnItemAdded (itemView, itemGo);
			itemView.ClickEvent += OnClick;
		}
		
		protected override void OnItemRemoved (ThemeItemView itemView, GameObject itemGo)
		{
			base.OnItemRemoved (itemView, itemGo);
			itemView.ClickEvent -= OnClick;
		}
		
		private void OnClick (EventFeatureData id)
		{
			onItemClicked(id);
		}

		public void DisableItems (int excludeIndex)
		{
			// If excludeIndex is outside the list, for example -1, every item is disabled.
			for(int i = 0; i < _itemList.Count; i++)
			{
				if(i == excludeIndex)
				{
					continue;
				}
				_itemList[i].ToggleActive(false);
			}
		}
	}
}
