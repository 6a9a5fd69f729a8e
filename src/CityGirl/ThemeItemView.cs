/*
 * List item for one event feature theme. SetData stores the item and its locked flag, then draws
 * the name, the icon and either the cost box or the lock icon. A click on an active, unlocked item
 * goes out through ClickEvent. A click on a locked item sends the locked-popup signal anchored at
 * the lock icon. A successful unlock response for this item's id clears the lock and redraws, so
 * the view switches from lock to cost without new data. ToggleActive lets the list freeze an item
 * by disabling its button and ignoring clicks.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class ThemeItemView : GameView, IIdentifiable<string>, IGenericListData<EventFeatureData>
	{
		/// <summary>
		/// Starts with an empty delegate, so it can be invoked without a null check.
		/// </summary>
		public event Action<EventFeatureData> ClickEvent = delegate{};

		private EventFeatureData _data;
		public Text themeName;
		public Image icon;
		public RewardBoxView costBox;
		public GameObject lockIcon;
		private bool _isLocked;
		/// <summary>
		/// Starts true, so items respond to clicks until ToggleActive(false) is called.
		/// </summary>
		private bool _isActive = true;
		
		[Inject]
		public UnlockEventItemResponseSignal unlockEventItemResponseSignal { get; set; }

		[Inject]
		public TabTale.AssetManagement.IAssetManager assetManager { get; set; }

		[Inject]
		public ShowLockedPartyItemPopupSignal showLockedPartyItemPopupSignal { get; set; }

		protected override void AddListeners ()
		{
			base.AddListeners ();
			unlockEventItemResponseSignal.AddListener (OnUnlockResponse);
		}

		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			unlockEventItemResponseSignal.RemoveListener (OnUnlockResponse);
		}

		private void OnUnlockResponse (string id, bool success)
		{
			// Failed responses and responses for other ids are ignored. Only the local flag
			// changes, not _data.locked.
			if (GetId () == id && success) {
				_isLocked = false;
				UpdateViewWithData ();
			}
		}

		public void OnClick()
		{
			// Frozen items ignore clicks entirely, including the unlock popup.
			if(!_isActive)
			{
				return;
			}
			
			if(_isLocked)
			{
				ShowUnlockPopup();
			}else
			{
				ClickEvent.Invoke(_data);					
			}
		}
		
		private void ShowUnlockPopup()
		{
			showLockedPartyItemPopupSignal.Dispatch(lockIcon.transform, this._data);
		}

		public void SetData(EventFeatureData data)
		{
			_data = data;
			// The lock state is copied from the data once. Later changes arrive only through
			// unlock responses.
			_isLocked = data.locked;
			UpdateViewWithData();
		}

		public EventFeatureData Data 
		{
			get 
			{
				return _data;
			}
		}

		private void UpdateViewWithData()
		{
			SetName();
			SetIcon();
			if(!_isLocked)
			{
				SetCost();
				HideLock();
			}else
			{
				HideCostBox();
				SetLock();
			}
		}
		private void SetName()
		{
			themeName.text = _data.GetConfig().name;
		}

		private void SetIcon()
		{
			string path = _data.GetThumbPath();
			if (path == null)
			{
				Logger.LogError("ThemeItemView", "SetIcon for item with id " + GetId() + " path is null");
				return;
			}
			
			var sprite = GameApplication.Instance.AssetManager.GetResource<Sprite>(path);
			
			if (sprite == null)
			{
				Logger.LogError("ThemeItemView", "SetIcon for item with id " + GetId() + " cannot find sprite " + path);
				return;
			}
			
			icon.sprite = sprite;
			// Resizes the image to the sprite's own pixel size.
			icon.SetNativeSize();
		}
		
		private void SetLock()
		{
			lockIcon.SetActiveSafe(true);
		}
		
		private void HideLock()
		{
			lockIcon.SetActiveSafe(false);
		}

		private void SetCost()
		{
			if(costBox == null)
			{
				return;
			}

			// With no configured costs the cost box is hidden, even on an unlocked item.
			if(_data.GetConfig().costs.IsNullOrEmpty())
			{
				HideCostBox();				
			}else
			{
				ShowCostBox();
			}
		}
		
		private void HideCostBox()
		{
			if(costBox == null)
			{
				return;
			}
			costBox.gameObject.SetActive(false);
		}
		
		private void ShowCostBox()
		{
			costBox.gameObject.SetActive(true);
			// Only the first cost is shown.
			costBox.SetCost(_data.GetConfig().costs[0]);
		}
		
		public string GetId()
		{
			return _data.id;
		}

		public bool Identify (string other)
		{
			return GetId() == other;
		}

		public void ToggleActive(bool active = true)
		{
			// Uses the first Button found on this object or its children.
			GetComponentInChildren<Button>().interactable = active;
			this._isActive = active;
		}
	}
}
