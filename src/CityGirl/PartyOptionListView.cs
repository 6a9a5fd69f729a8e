/*
 * Toggle list of event-feature options. While the parent layout is open, selecting an item raises
 * SelectedOptionEvent and unselecting the last selected item raises ConfirmedOptionEvent. Locked
 * items show their tooltip instead of confirming, and with singleClickConfirm they show it as soon
 * as they are selected. The last selected id and item are the state shared by the two handlers;
 * Reset and ResetSelectedItem clear them.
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
	public class PartyOptionListView : ToggleViewList<PartyOptionListItemView, EventFeatureData, string>
	{
		public event Action<EventFeatureData, bool> SelectedOptionEvent = delegate(EventFeatureData p, bool a) {  };
		public event Action<EventFeatureData, bool> ConfirmedOptionEvent = delegate(EventFeatureData p, bool a) {  };
		private string _lastId = string.Empty;
		private PartyOptionListItemView _lastClickedItem;
		private PartyStepActionButtonLayout _layout;
		public bool singleClickConfirm = false;

		protected override void Awake ()
		{
			base.Awake ();
			ToggleSelectedEvent += Item_Selected;
			ToggleUnSelectedEvent += Item_Unselected;
			// The layout comes from a parent. Without one, neither selection nor confirmation is
			// ever raised.
			_layout = GetComponentInParent<PartyStepActionButtonLayout> ();
		}

		public void RefreshAffordability ()
		{
			for (int i = 0; i < ItemList.Count; i++) {
				ItemList [i].RefreshAffordability ();
			}
		}

		public void DisableOtherOptions (string activeOptionId)
		{
			for (int i = 0; i < ItemList.Count; i++) {
				ItemList [i].RefreshEnabledStateForTutorial (activeOptionId);
			}
		}

		void Item_Unselected (PartyOptionListItemView selectedObj)
		{
			Debug.Log(string.Format("ToggleUnSelectedEvent {0}", selectedObj.GetId()));
			// For example, tapping 'planParty' once selects it, and tapping it again unselects it
			// with a matching id and confirms it. An affordable item also drops its 'ON' state
			// before confirming.
			if (_layout != null && _layout.IsOpen && _lastId == selectedObj.GetId ()) {
				if(selectedObj.IsLocked)
				{
					selectedObj.ShowLockedTooltip();
					return;
				}
				if (selectedObj.IsAffordable)
				{
					selectedObj.GetComponent<Animator>().SetBool("ON", false);
				}
				OnConfirmedOption (selectedObj.Data, selectedObj.IsAffordable);

			}
		}

		void Item_Selected (PartyOptionListItemView selectedObj)
		{
			Debug.Log(string.Format("ToggleSelectedEvent {0}", selectedObj.GetId()));
			if(singleClickConfirm && selectedObj.IsLocked)
			{
				selectedObj.ShowLockedTooltip();
				return;
			}

			if (_layout != null && _layout.IsOpen) {
				_lastId = selectedObj.GetId ();
				// Without singleClickConfirm, the previous item's 'ON' state is cleared so that
				// only one item looks pressed.
				if (_lastClickedItem != null && !singleClickConfirm) {
					_lastClickedItem.GetComponent<Animator> ().SetBool ("ON", false);
				}
				_lastClickedItem = selectedObj;
				selectedObj.GetComponent<Animator> ().SetBool ("ON", true);
				OnSelectedOption (selectedObj.Data, selectedObj.IsAffordable);
			}
		}

		void OnSelectedOption (EventFeatureData data, bool isAffordable)
		{
			SelectedOptionEvent (data, isAffordable);
		}

		void OnConfirmedOption (EventFeatureData data, bool isAffordable)
		{
			ConfirmedOptionEvent (data, isAffordable);
		}

		public override void Reset ()
		{
			_lastId = string.Empty;
			_lastClickedItem = null;
			base.Reset ();
		}

		/// <summary>
		/// Clears the remembered id before turning every toggle in the group off, so any unselect
		/// that follows no longer matches a last selected id.
		/// </summary>
		public void ResetSelectedItem ()
		{
			_lastId = string.Empty;
			_lastClickedItem = null;
			ToggleGroup _toggleGroup = GetComponent<ToggleGroup> ();
			if (_toggleGroup != null) {
				_toggleGroup.SetAllTogglesOff ();
			}
		}
	}
}
