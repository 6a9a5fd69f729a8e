/*
 * Debug action that adds every configured outfit item to the inventory, logging each item as it
 * goes. It then reloads the currently loaded level.
 */
using UnityEngine;
using TabTale.CityGirl;
using strange.extensions.mediation.impl;
using System.Collections.Generic;

public class AddItemsDebugBtn : View 
{
	[Inject]
	public OutfitItemConfigModel outfitItemConfigModel { get; set; }

	[Inject]
	public OutfitStateModel outfitStateModel { get; set; }

	[Inject]
	public InventoryStateModel inventoryStateModel { get; set; }

	public void OnClick()
	{
		List<OutfitItemConfigData> outfitItems = outfitItemConfigModel.GetAllConfigs();

		foreach(OutfitItemConfigData outfitItem in outfitItems)
		{
			Debug.Log("Testing outfit item " + outfitItem.ToLogString());
			// Both string arguments are passed as empty for every item.
			inventoryStateModel.AddItemToInventory(outfitItem, string.Empty, string.Empty);
		}
		
		Application.LoadLevel(Application.loadedLevelName);
	}
}
