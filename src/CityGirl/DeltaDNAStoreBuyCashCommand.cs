/*
 * Records a cash purchase as a transaction analytics event. The sale is looked up by the injected
 * id, its costs are reported as spent, and its quantity of Cash as received.
 */
using strange.extensions.injector.api;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNAStoreBuyCashCommand: DeltaDNABaseCommand
	{
		[Inject]
		public string id {get;set;}

		[Inject]
		public ResourceSaleConfigModel resourceSaleConfigModel { get; set;}

		public DeltaDNAStoreBuyCashCommand()
		{
		}

		public override void Execute ()
		{
			ResourceSaleConfigData saleConfigData = resourceSaleConfigModel.GetConfig(id);
			GameEvent eventBuilder = new GameEvent("transaction");
			eventBuilder.AddParam("productsSpent", new Product().AddCosts(saleConfigData.costs));
			eventBuilder.AddParam("transactionServer",GetTransactionServer());
			// Cash is reported as GRIND virtual currency, in the amount of the sale's quantity.
			eventBuilder.AddParam("productsReceived", new Product().AddVirtualCurrency("Cash", "GRIND", saleConfigData.quantity));
			eventBuilder.AddParam("transactionType", "PURCHASE");
			eventBuilder.AddParam("transactionName","BuyCash");
			RecordEvent(eventBuilder);
		}
	}
}
