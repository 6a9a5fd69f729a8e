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
	}
}
