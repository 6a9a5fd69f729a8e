using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The store's diamonds tab: the billing service's in-app products (diamond and other packs),
	/// each with the store's price. A tap asks for the purchase (IAPPurchaseRequestSignal); the tab
	/// waits behind its loading and event blocking panels until the purchase result, which a
	/// dialog then tells (nothing for a cancel). With billing not ready there is no list and the
	/// error panel shows.
	/// </summary>
	public class StoreIAPScreenView : StoreScreenView
	{
		[Inject] public IBillingService billingService { get; set; }
		[Inject] public IAPProductsConfigModel iapProductsConfigModel { get; set; }
		[Inject] public IAPPurchaseRequestSignal iapPurchaseRequestSignal { get; set; }
		[Inject] public PurchaseIAPSignal purchaseIAPSignal { get; set; }

		protected override void AddListeners()
		{
			base.AddListeners();
			purchaseIAPSignal.AddListener(OnPurchaseResult);
		}

		protected override void RemoveListeners()
		{
			purchaseIAPSignal.RemoveListener(OnPurchaseResult);
			base.RemoveListeners();
		}

		protected override List<StoreItemData> CreateStoreDataList()
		{
			if (!billingService.IsInitialised) {
				return null;
			}
			return iapProductsConfigModel.GetIAPProducts()
				.Select(product => new StoreItemData(product.IAPId, billingService.GetLocalizedPriceString(product.IAPId), product.value)).ToList();
		}

		protected override void HandlSetDataError()
		{
			ShowErrorPanel("The store is not available right now.");
		}

		protected override void HandleclickEvent(StoreItemView itemView)
		{
			ToggleLoadingScreen(true);
			ToggleEventBlockingPanel(true);
			iapPurchaseRequestSignal.Dispatch(itemView.GetId());
		}

		void OnPurchaseResult(PurchaseIAPResult result)
		{
			ToggleEventBlockingPanel(false);
			ToggleLoadingScreen(false);
			switch (result.result) {
				case PurchaseIAPResultCode.Success:
					ShowDialog("Purchase complete", iapProductsConfigModel.GetItemByIAPId(result.purchasedItem.id).description);
					break;
				case PurchaseIAPResultCode.Failed:
					ShowDialog("Purchase failed", "The purchase was not completed.");
					break;
			}
		}
	}
}
