/*
 * Reports a completed real-money in-app purchase to DeltaDNA as a "transaction" event. The
 * purchase result code picks the path. On success, DoSuccess pairs the store item (price, currency
 * and receipt) with the config entry found by its IAP id, which supplies the virtual currency
 * granted. It then hands the built event to RecordEvent.
 */
using UnityEngine;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAInAppPurchaseCommand : DeltaDNABaseCommand
	{
		public DeltaDNAInAppPurchaseCommand() 
		{
		}

		[Inject]
		public PurchaseIAPResult purchaseResult 
		{
			get;
			set;
		}

		[Inject]
		public IBillingService billService 
		{
			get;
			set;
		}

		[Inject]
		public IAPProductsConfigModel IAPProductsConfigModel
		{
			get;
			set;
		}

		public override void Execute()
		{
			//-- Make DDNA call according to different status:
			switch(purchaseResult.result)
			{
				// Only a successful purchase produces an event; cancelled and failed results fall
				// through without recording anything.
				case PurchaseIAPResultCode.Success:
					DoSuccess();
					break;
				case PurchaseIAPResultCode.Cancelled:
					break;
				case PurchaseIAPResultCode.Failed:
					break;
			}
		}

		void DoSuccess()
		{
			InAppPurchasableItem item = purchaseResult.purchasedItem;
			IAPProductConfigData productConfigData = IAPProductsConfigModel.GetItemByIAPId(item.id);

			// The price goes out in minor units: 4.99 becomes 499, and the rounding absorbs float
			// error such as 498.99997.
			float itemPrice = (float)item.price;
			GameEvent eventBuilder = new GameEvent("transaction")
				.AddParam("productsSpent", 
				            new Product()
							.SetRealCurrency(item.isoCurrencySymbol, Mathf.RoundToInt(itemPrice * 100)))
				.AddParam("transactionServer", GetTransactionServer())
				.AddParam("productsReceived",
				          new Product()
						  .AddVirtualCurrency(productConfigData.currency, "GRIND", productConfigData.value))
				.AddParam("transactionType", "PURCHASE")
				.AddParam("transactionReceipt", item.receipt)
				.AddParam("productID", item.id)
				.AddParam("transactionName", "InAppPurchase");
			RecordEvent(eventBuilder);
		}
	}
}
