using strange.extensions.signal.impl;

namespace TabTale
{
	/// <summary>
	/// Carries the outcome of every in-app purchase attempt.
	/// </summary>
	public class PurchaseIAPSignal : Signal<PurchaseIAPResult>
	{
	}

	/// <summary>
	/// Carries NO_ERROR when billing is ready, else why it is not.
	/// </summary>
	public class BillerInitDoneSignal : Signal<BillerErrors>
	{
	}

	public enum PurchaseIAPResultCode
	{
		Success,
		Cancelled,
		Failed
	}

	public enum BillerErrors
	{
		NO_ERROR,
		PURCHASING_UNAVAILABLE,
		NO_PRODUCTS_AVAILABLE,
		APP_NOT_KNOWN,
		ATTEMPTING_TO_PURCHASE_PRODUCT_WITH_SAME_RECEIPT,
		PRODUCT_UNAVAILABLE,
		REMOTE_VALIDATION_FAILED,
		PAYMENT_DECLINED,
		UNKNOWN,
		TIMEOUT
	}

	public class PurchaseIAPResult
	{
		public InAppPurchasableItem purchasedItem;
		public PurchaseIAPResultCode result;
		public BillerErrors error;

		public PurchaseIAPResult(InAppPurchasableItem purchasedItem, PurchaseIAPResultCode result, BillerErrors error)
		{
			this.purchasedItem = purchasedItem;
			this.result = result;
			this.error = error;
		}
	}

	/// <summary>
	/// A store product as it was when the purchase was made.
	/// </summary>
	public class InAppPurchasableItem
	{
		public string id;
		public string name;
		public string description;
		public string localizedPrice;
		public string receipt;
		public string transactionId;
		public string isoCurrencySymbol;
		public decimal price;
	}
}
