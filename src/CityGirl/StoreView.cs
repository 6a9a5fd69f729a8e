/*
 * Store modal with a tab row and one panel per tab. Selecting a tab opens the panel at the same
 * index, so tab order must match panel order in ViewToggle. SetData and the open-IAP signal select
 * a tab by id. The tab row is hidden when a purchase request or a cash or energy buy arrives, and
 * shown again when an IAP purchase is cancelled or fails. The energy buy also hides the close
 * button; SetData shows it again, and HasCloseButton mirrors its state.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    [RequireComponent(typeof(ViewToggle))]
	public class StoreView : BaseModalView, IModalDataReciver<string>
	{
        [Inject] public OpenIAPPanelSignal OpenIAPPanelSignal { get; set; }
        [Inject] public IAPPurchaseRequestSignal IAPPurchaseRequestSignal { get; set; }
        [Inject] public StoreBuyCashSignal storeBuyCashSignal{ get; set; }
        [Inject] public StoreBuyEnergySignal storeBuyEnergySignal{ get; set; }
        [Inject] public PurchaseIAPSignal purchaseSignal { get; set; }
        // UI
        public StoreTabListView tabListView;
		public ViewToggle panels;
		public GameObject closeButton;
		// Constants
		public const string PathToResource = "Store/StorePanel";


        protected override void AddListeners()
		{
			base.AddListeners();
            tabListView.ToggleSelectedEvent += HandleToggleSelectedEvent;
            OpenIAPPanelSignal.AddListener(OpenBuyDiamondsPanel);
            IAPPurchaseRequestSignal.AddListener(OnPurchaseRequest);
			purchaseSignal.AddListener (OnPurchaseRespone);

			storeBuyCashSignal.AddListener (OnBuyCash);
			storeBuyEnergySignal.AddListener (OnBuyEnergy);

		}
        protected override void RemoveListeners()
		{
			tabListView.ToggleSelectedEvent -= HandleToggleSelectedEvent;
            OpenIAPPanelSignal.RemoveListener(OpenBuyDiamondsPanel);
            IAPPurchaseRequestSignal.RemoveListener(OnPurchaseRequest);
			purchaseSignal.RemoveListener (OnPurchaseRespone);

			storeBuyCashSignal.RemoveListener (OnBuyCash);
			storeBuyEnergySignal.RemoveListener (OnBuyEnergy);
			base.RemoveListeners();
		}

        void OnPurchaseRequest(string itemId)
        {
            ToggleTabs(false);
        }

		void OnBuyCash(string s, Vector3 v, Canvas c)
		{
			ToggleTabs(false);
		}

		/// <summary>
		/// Only the energy buy also hides the close button; it stays hidden until SetData turns it
		/// back on.
		/// </summary>
		void OnBuyEnergy(System.Collections.Generic.List<CostData> l, int i, Vector3 v, Canvas c)
		{
			ToggleTabs(false);
			closeButton.SetActive (false);
		}

        void ToggleTabs(bool show)
        {
            tabListView.gameObject.SetActive(show);
        }

        /// <summary>
        /// Success leaves the tabs hidden; only a cancelled or failed result brings them back, and
        /// any other code changes nothing.
        /// </summary>
        void OnPurchaseRespone(PurchaseIAPResult result)
        {
            switch (result.result)
            {
                case PurchaseIAPResultCode.Success:
                    break;
                case PurchaseIAPResultCode.Cancelled:
                case PurchaseIAPResultCode.Failed:
                    ToggleTabs(true);
                    break;
                default:
                    break;
            }
        }

		void HandleToggleSelectedEvent (StoreTabView obj)
		{
			panels.OpenView (tabListView.SelectedIndex);
		}

        /// <summary>
        /// Shows the tab row before selecting, so the Diamonds tab and its panel are visible.
        /// </summary>
        void OpenBuyDiamondsPanel()
        {
            ToggleTabs(true);
            tabListView.SelectItemById("Diamonds", true);
        }

		/// <summary>
		/// Receives the modal's data as the id of the tab to open; for example, "Diamonds" opens
		/// the same tab as OpenBuyDiamondsPanel.
		/// </summary>
		public void SetData(string data)
        {
            closeButton.SetActive(true);
            ToggleTabs(true);
            tabListView.SelectItemById(data, true);
        }

		/// <summary>
		/// Follows the close button's actual visibility in the hierarchy, so after an energy buy it
		/// reports false.
		/// </summary>
		protected override bool HasCloseButton()
		{
		    return closeButton.gameObject.activeInHierarchy;
		}
    }
}
