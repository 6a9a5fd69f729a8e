/*
 * Records a makeup purchase as a transaction analytics event. The item's costs are reported as
 * spent, and one unit of the item in its category as received.
 */
using strange.extensions.injector.api;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAPurchaseMakeUpCommand: DeltaDNABaseCommand
	{
		[Inject]
		public MakeupItemConfigData item {get;set;}

		public DeltaDNAPurchaseMakeUpCommand()
		{
		}

		public override void Execute ()
		{
			string modifiedItemName;
			// Hair items are reported per color, so id h1 with color red becomes h1_red. Other
			// categories use the bare id.
			if(item.itemProperty.categoryId == "Hair")
			{
				modifiedItemName = item.id + "_" + item.itemProperty.color;
			}
			else
			{
				modifiedItemName = item.id;
			}

			GameEvent eventBuilder = new GameEvent("transaction");
			eventBuilder.AddParam("productsSpent", new Product().AddCosts(item.costs));
			eventBuilder.AddParam("transactionServer",GetTransactionServer());
			eventBuilder.AddParam("productsReceived", new Product().AddItem(modifiedItemName,item.itemProperty.categoryId,1));
			eventBuilder.AddParam("transactionType", "PURCHASE");
			eventBuilder.AddParam("transactionName","BuyMakeUp");
			RecordEvent(eventBuilder);
		}
	}
}
