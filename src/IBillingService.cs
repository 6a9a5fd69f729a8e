namespace TabTale
{
	/// <summary>
	/// The store billing: InitBilling answers on BillerInitDoneSignal, and every purchase attempt
	/// ends with one PurchaseIAPSignal.
	/// </summary>
	public interface IBillingService
	{
		void InitBilling();

		void PurchaseItem(string itemId);

		bool IsInitialised { get; }

		/// <summary>
		/// The store's price of the product, in the player's currency; empty when unknown.
		/// </summary>
		string GetLocalizedPriceString(string itemId);
	}
}
