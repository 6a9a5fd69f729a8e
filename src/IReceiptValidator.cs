using RSG;

namespace TabTale
{
	/// <summary>
	/// Checks a purchase's receipt: the promise resolves true only for a receipt the validation
	/// server verified, false for one it did not, and is rejected when no answer could be had.
	/// </summary>
	public interface IReceiptValidator
	{
		IPromise<bool> Validate(InAppPurchasableItem item);
	}
}
