using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Opens and closes an in-scene panel (closet, shop tag, suggested outfit) together with its
	/// mask, and tells the HUD to hide while the panel is open unless hideHudElements is off.
	/// Start events come before the change, complete events after it, with true for open; each
	/// change is also sent as InnerPopupToggleSignal (open, the panel's position) before completing.
	/// </summary>
	public class InnerPopUpOpenClose : GameView
	{
		[Inject]
		public InnerPopUpHideHudElementsSignal innerPopUpHideHudElementsSignal { get; set; }

		[Inject]
		public InnerPopupToggleSignal innerPopupToggleSignal { get; set; }

		public bool hideHudElements = true;
		public GameObject maskGameObject;
		public Button closeButton;

		public event Action OnOpenStartEvent = () => { };
		public event Action OnCloseStartEvent = () => { };
		public event Action<bool> OnToggleAnimCompleteEvent = open => { };

		private bool _hidHud;

		/// <summary>
		/// With hideHud false the HUD stays shown while this panel is open.
		/// </summary>
		public void OpenPanel(bool hideHud = true)
		{
			OnOpenStartEvent();
			_hidHud = hideHud && hideHudElements;
			Toggle(true);
		}

		public void ClosePanel()
		{
			OnCloseStartEvent();
			Toggle(false);
			_hidHud = false;
		}

		/// <summary>
		/// The HUD is shown again on close only if this panel hid it on open.
		/// </summary>
		private void Toggle(bool open)
		{
			gameObject.SetActive(open);
			if (maskGameObject != null)
				maskGameObject.SetActive(open);
			if (_hidHud && innerPopUpHideHudElementsSignal != null)
				innerPopUpHideHudElementsSignal.Dispatch(open, gameObject.name);
			if (innerPopupToggleSignal != null)
				innerPopupToggleSignal.Dispatch(open, transform.position);
			OnToggleAnimCompleteEvent(open);
		}
	}

	/// <summary>
	/// Shows which borrowed item is selected in the closet; its extend button raises ExtendEvent
	/// with the item id.
	/// </summary>
	public class BorrowedItemInfoPanel : MonoBehaviour
	{
		private string _itemId;

		public event Action<string> ExtendEvent = id => { };

		public void Show(string itemId)
		{
			_itemId = itemId;
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void Extend()
		{
			if (_itemId != null)
				ExtendEvent(_itemId);
		}
	}

	/// <summary>
	/// The speech bubble over the avatar in the closet.
	/// </summary>
	public class AvatarConversationView : MonoBehaviour
	{
	}
}
