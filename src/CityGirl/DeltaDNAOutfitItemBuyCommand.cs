/*
 * Records a "transaction" event for buying an outfit item with in-game costs. The item's cost list
 * goes in as products spent, and one unit of the item, tagged with its category, goes in as
 * products received.
 */
using DeltaDNA;
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl
{
	internal class DeltaDNAOutfitItemBuyCommand : DeltaDNABaseCommand
	{
		public DeltaDNAOutfitItemBuyCommand() {}

		#region Strange Injections

		[Inject]
		public OutfitItemConfigData item { get; set; }        

		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			var eventBuilder = new GameEvent("transaction")
				.AddParam("productsSpent", new Product().AddCosts(item.costs))
					.AddParam("transactionServer", GetTransactionServer()) 
					.AddParam("productsReceived", new Product().AddItem(item.id, item.itemProperty.categoryId, 1))
					.AddParam("transactionType", "PURCHASE")
					.AddParam("transactionName", "BuyItem");
			RecordEvent(eventBuilder);
		}

		#endregion
	}
}
