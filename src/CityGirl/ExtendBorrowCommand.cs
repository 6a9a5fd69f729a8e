/*
 * Pays for extending a borrowed inventory item, pushes its borrow deadline later and announces the
 * extension. The injected item, cost and hours match the payload of ExtendBorrowSignal.
 */
using strange.extensions.command.impl;
using UnityEngine;
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
	public class ExtendBorrowCommand : RetainableCommand
	{
		[Inject]
		public CurrencyStateModel currencyStateModel {get;set;}

		[Inject]
		public OpenStoreSignal openStoreSignal {get;set;}

		[Inject]
		public ItemExpiredResultSignal itemExpiredResultSignal { get; set; } 

		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; } 

		[Inject]
		public CostData costData { get; set; }

		[Inject]
		public InventoryItemData itemData { get; set; }

		[Inject]
		public float extendTimeInHours { get; set; }


		public override void Execute ()
		{
			base.Execute ();

			// The cost is deducted before the time is extended. Listeners then get
			// ExpiryResult.Extended for the item id.
			currencyStateModel.DecreaseCost (costData);
			inventoryStateModel.ExtendBorrowTime (itemData.id, extendTimeInHours, DateTimePrecision.Hour);
			itemExpiredResultSignal.Dispatch (itemData.id, ExpiryResult.Extended);
		}
	}
}
