/*
 * Records an "itemBorrowed" event when the player borrows an outfit item, naming the item and its
 * category from outfit config and the owner it was borrowed from.
 */
using DeltaDNA;

namespace TabTale.CityGirl
{		
	public class DeltaDNAItemBorrowedCommand : DeltaDNABaseCommand
	{
		public DeltaDNAItemBorrowedCommand() {}

		#region Strange Injections

		[Inject]
		public BorrowData borrowData {get; set;}

		[Inject]
		public bool didBorrow {get; set;}

		[Inject]
		public OutfitItemConfigModel outfitItemConfigModel {get; set;}
		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			// A false didBorrow means no borrow took place, so nothing is recorded.
			if (!didBorrow)
			{
				return;
			}

			var eventBuilder = BuildEvent();
			RecordEvent(eventBuilder);
		}

		#endregion

		/// <summary>
		/// Virtual, so a subclass can change the event's contents while Execute keeps the didBorrow
		/// check.
		/// </summary>
		protected virtual GameEvent BuildEvent()
		{
			OutfitItemConfigData outfitItemConfigData = outfitItemConfigModel.GetConfig(borrowData.itemId, true);

			return new GameEvent("itemBorrowed")
				.AddParam("itemName", outfitItemConfigData.name)
					.AddParam("itemType", outfitItemConfigData.itemProperty.categoryId)
					.AddParam("action", "OutfitItemSelected")
					.AddParam("itemID", borrowData.itemId)
					.AddParam("borrowedFromID", borrowData.ownerId);
		}
	}
}
