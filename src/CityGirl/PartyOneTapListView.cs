/*
 * Toggle list of premade-party items that turns toggle callbacks into two events. Selecting an
 * item remembers its id and raises SelectedOptionEvent; unselecting that same item raises
 * ConfirmedOptionEvent, so a second tap on an item confirms it. Both events start with an empty
 * delegate, so they can be raised without a null check.
 */
using System;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Plugins;
using TabTale.Analytics;

namespace TabTale.CityGirl
{
	public class PartyOneTapListView : ToggleViewList<PartyOneTapListItemView, PremadePartyConfigData, string>
	{
		public event Action<PremadePartyConfigData, bool> SelectedOptionEvent = delegate(PremadePartyConfigData p, bool a) {  };
		public event Action<PremadePartyConfigData, bool> ConfirmedOptionEvent = delegate(PremadePartyConfigData p, bool a) {  };
		private string _lastId = string.Empty;
		private PartyOneTapListItemView _lastClickedItem;

		protected override void Awake ()
		{
			base.Awake ();
			ToggleSelectedEvent += Item_Selected;
			ToggleUnSelectedEvent += Item_Unselected;
		}

		public void RefreshAffordability ()
		{
			for (int i = 0; i < ItemList.Count; i++) {
				ItemList [i].RefreshAffordability ();
			}
		}

		/// <summary>
		/// Unselects of any other item, such as when a different item gets selected, are ignored.
		/// </summary>
		void Item_Unselected (PartyOneTapListItemView selectedObj)
		{
			if (_lastId == selectedObj.GetId ()) {
				OnConfirmedOption (selectedObj.Data, selectedObj.IsAffordable);
			}
		}

		void Item_Selected (PartyOneTapListItemView selectedObj)
		{
			_lastId = selectedObj.GetId ();
			_lastClickedItem = selectedObj;
			OnSelectedOption (selectedObj.Data, selectedObj.IsAffordable);
		}

		void OnSelectedOption (PremadePartyConfigData data, bool isAffordable)
		{
			SelectedOptionEvent (data, isAffordable);
		}

		void OnConfirmedOption (PremadePartyConfigData data, bool isAffordable)
		{
			ConfirmedOptionEvent (data, isAffordable);
		}

		/// <summary>
		/// Clears the remembered id, so an unselect after a reset cannot confirm.
		/// </summary>
		public override void Reset ()
		{
			_lastId = string.Empty;
			_lastClickedItem = null;
			base.Reset ();
		}
	}
}
