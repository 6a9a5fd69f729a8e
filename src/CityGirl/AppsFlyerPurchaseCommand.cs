using System.Globalization;
using strange.extensions.command.impl;
using TabTale.Plugins.PSDK;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Reports each successful in-app purchase, with its price and currency, to AppsFlyer
	/// attribution through the publishing SDK.
	/// </summary>
	public class AppsFlyerPurchaseCommand : Command
	{
		[Inject]
		public PurchaseIAPResult purchaseResult { get; set; }

		public override void Execute()
		{
			if (purchaseResult.result != PurchaseIAPResultCode.Success)
				return;

			InAppPurchasableItem item = purchaseResult.purchasedItem;
			PSDKMgr.Instance.GetAppsFlyerService().ReportPurchase(item.price.ToString(CultureInfo.InvariantCulture), item.isoCurrencySymbol);
		}
	}
}
