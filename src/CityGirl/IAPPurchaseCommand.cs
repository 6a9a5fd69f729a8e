/*
 * Command that starts an in-app purchase by passing the injected item id to the billing service.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class IAPPurchaseCommand : Command
	{
		[Inject]
		public IBillingService billingService { get; set; }

		[Inject]
		public string itemId { get; set; }

		public override void Execute()
		{
			billingService.PurchaseItem(itemId);
		}
	}
}
