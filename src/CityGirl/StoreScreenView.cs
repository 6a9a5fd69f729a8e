/*
 * Abstract base for store screens. Subclasses supply item data through CreateStoreDataList, and
 * Start pushes it into the item list; HandlSetDataError is called when the list rejects the data.
 * Click events of item views are hooked and unhooked as the list adds and removes them, and each
 * one is routed to the overridable HandleclickEvent. Helpers switch between the content, loading,
 * error and input-blocking panels, and close the enclosing modal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale.AssetManagement;

namespace TabTale.CityGirl
{
	public abstract class StoreScreenView : GameView
	{
		[Inject] public CurrencyStateModel currencyStateModel { get; set; } 
		[Inject] public IGeneralDialogService generalDialogService { get; set; }
		// UI
		public StoreItemsListView itemsList;
		public Text uiErrorText;

		public GameObject errorPanel;
		public GameObject loadingPanel;
		public GameObject eventBlockerPanel;
		public GameObject content;
		protected abstract List<StoreItemData> CreateStoreDataList();

		protected override void Start()
		{
			base.Start();
			UpdateItemsData();
		}

		/// <summary>
		/// Content and loading panel are kept opposite: showing loading hides the content, and the
		/// reverse.
		/// </summary>
		protected void ToggleLoadingScreen(bool show)
		{
			content.SetActive(!show);
			loadingPanel.SetActive(show);
		}

		/// <summary>
		/// Hides both content and loading so only the error panel shows; the message is skipped
		/// when uiErrorText is unset.
		/// </summary>
		protected void ShowErrorPanel(string errorMessage)
		{
			content.SetActive(false);
			loadingPanel.SetActive(false);
			errorPanel.SetActive(true);
			if (uiErrorText != null) {
				uiErrorText.text = errorMessage;
			}
		}


		protected void ToggleEventBlockingPanel(bool show)
		{
			eventBlockerPanel.SetActive(show);
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			itemsList.ItemAddedAction += OnItemAdded;
			itemsList.ItemRemovedAction += OnItemRemoved;
		}

		void OnItemAdded(StoreItemView view)
		{
			view.clickEvent += HandleclickEvent; 
		}

		void OnItemRemoved(StoreItemView view)
		{
			view.clickEvent -= HandleclickEvent; 
		}

		/// <summary>
		/// Unhooks in the same order as AddListeners, but before the base teardown rather than
		/// after it.
		/// </summary>
		protected override void RemoveListeners()
		{
			itemsList.ItemAddedAction -= OnItemAdded;
			itemsList.ItemRemovedAction -= OnItemRemoved;
			base.RemoveListeners();
		}

		/// <summary>
		/// The default ignores clicks; subclasses override it to react to the clicked item view.
		/// </summary>
		protected virtual void HandleclickEvent(StoreItemView itemView)
		{
		}

		protected virtual void UpdateItemsData()
		{
			var itemsData = CreateStoreDataList();
			var setDataSuccseeded = itemsList.SetItemsData(itemsData);
			if (setDataSuccseeded != true) {
				HandlSetDataError();
			}
		}

		protected virtual void HandlSetDataError()
		{
			
		}

		/// <summary>
		/// Closes the nearest AppModalView up the hierarchy and does nothing when the screen is not
		/// inside a modal.
		/// </summary>
		protected void CloseDialog()
		{
			var modal = GetComponentInParent<AppModalView>();
			if (modal != null) {
				modal.Close();
			}
		}

		public void ShowDialog (string title, string message, string imgPrefabPath = null)
		{
			GeneralDialogData data = new GeneralDialogData ();
			data.title = title;
			data.message = message;
			data.imagePrefabPath = imgPrefabPath;
			generalDialogService.Show (data, true);
		}
	}
}
