/*
 * Records an itemActioned analytics event when an outfit item is selected. The item's name and
 * category come from its config, looked up by the injected id, and the action name is fixed.
 */
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNAOutfitItemSelectedCommand: DeltaDNABaseCommand
	{
		[Inject]
		public string itemId { get; set; }
		
		[Inject]
		public OutfitItemConfigModel outfitItemConfigModel { get; set;}

		public DeltaDNAOutfitItemSelectedCommand()
		{
		}

		public override void Execute ()
		{
            GameEvent gameEvent = BuildEvent();
			RecordEvent(gameEvent);
		}

		/// <summary>
		/// Virtual, so a subclass can reshape the event; Execute records whatever this method
		/// returns.
		/// </summary>
		protected virtual GameEvent BuildEvent()
		{
			OutfitItemConfigData configData = outfitItemConfigModel.GetConfig(itemId);
            GameEvent eventBuilder = new GameEvent("itemActioned");
			eventBuilder.AddParam("itemName", configData.name);
			eventBuilder.AddParam("itemType", configData.itemProperty.categoryId);

			eventBuilder.AddParam("action", "OutfitItemSelected");
			eventBuilder.AddParam("itemID", itemId);

			return eventBuilder;
		}
	}
}
