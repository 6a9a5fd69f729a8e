/*
 * Handles a borrow request carried in the injected BorrowData. A preview only shows the item on
 * the outfit. A real borrow asks the inventory model to record it, using limits read from visit
 * config. On success the item is saved or selected into the outfit, a success dialog may show, and
 * a sync is forced; the three other listed results show an auto-closing alert. Each non-preview
 * request ends by dispatching the response signal with the data and a success flag.
 */
using UnityEngine;
using System;
using TabTale;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class BorrowItemRequestCommand : Command
	{
		// Injects
		[Inject]	public BorrowData								borrowData				{ get; set; }
		[Inject]	public InventoryStateModel 						inventoryStateModel    	 { get; set; }
		[Inject]	public OutfitItemConfigModel					outfitItemConfigModel	{get;set;}
		[Inject]	public OutfitStateModel							outfitStateModel		{ get; set; }
		[Inject]	public ModelSyncService							modelSyncService{ get; set; }
		[Inject]	public BorrowItemResponseSignal					borrowItemResponseSignal{ get; set; }
		[Inject]	public BackToCurrentOutfitSignal					backToCurrentOutfitSignal	{ get; set; }
		[Inject]	public IGeneralDialogService			IGeneralDialogService	{ get; set; }
		[Inject]	public VisitParameterConfigModel		visitParameterConfigModel	{ get; set; }
		[Inject]	public TutorialStateModel				tutorialStateModel			{ get; set; }
		// Injects

		public override void Execute()
		{
			// A preview skips the inventory entirely and dispatches no response signal.
			if(borrowData.previewOnly)
				outfitStateModel.PreviewItem(borrowData.itemId);
			else
			{
				// Config defaults are one item per friend, -1 for the total limit and 24 hours of
				// borrow time; all three are passed to BorrowItem.
				int maxItemsFromUser = visitParameterConfigModel.GetInt("BorrowMaxItemsFromUser", 1);
				int maxBorrowedItems = visitParameterConfigModel.GetInt("BorrowMaxBorrowedItems", -1);
				int borrowTimeInHours = visitParameterConfigModel.GetInt("BorrowedItemMaxTime", 24);
				InventoryStateModel.BorrowResult result = inventoryStateModel.BorrowItem(borrowData.itemId, borrowData.ownerId, maxItemsFromUser, maxBorrowedItems, borrowTimeInHours);
	
				switch(result) {
				case InventoryStateModel.BorrowResult.Success :
					// An item that is already worn is not selected again; the current outfit is
					// only saved.
					if(outfitStateModel.IsWearingItem(borrowData.itemId)) {
						outfitStateModel.SaveCurrentOutfit();
					}else {
						outfitStateModel.SelectOutfitItem(borrowData.itemId, true, true);
					}
					// The success dialog is suppressed while the visit tutorial runs, but the sync
					// below still happens.
					if(!tutorialStateModel.IsVisitutorialActive)
						ShowBorrowSuccessDialog();
					modelSyncService.ForceImmediateSync();
					break;
				case InventoryStateModel.BorrowResult.TooManyBorrowed :
					// The fallback text is built from the limit, so a limit of 2 reads "You can
					// only borrow 2 item per day!".
					ShowErrorDialog(visitParameterConfigModel.GetString("BorrowedMaxItemsDialogMessage","You can only borrow " + maxBorrowedItems + " item per day!"));
					break;
				case InventoryStateModel.BorrowResult.TooManyBorrowedFromFriend :
					ShowErrorDialog(visitParameterConfigModel.GetString("BorrowedMaxItemsFromUserDialogMessage","You can only borrow " + maxItemsFromUser + " item per day from a friend!"));
					break;
				case InventoryStateModel.BorrowResult.UnknownError :
					ShowErrorDialog("Your friend really likes that item, try next time");
					break;
				}
				
				// This is also sent on failure, with false, so listeners hear about every
				// non-preview borrow attempt.
				borrowItemResponseSignal.Dispatch(borrowData, result == InventoryStateModel.BorrowResult.Success);

			}
		}
		
		private void ShowErrorDialog(String message){
			GeneralDialogData dialogData = new GeneralDialogData ();
			dialogData.title = "Alert";
			dialogData.message = message;
			// Both this alert and the success dialog close themselves after 4 seconds.
			float timeBeforeAutoClose	= 4;
			IGeneralDialogService.Show(dialogData, true, false, timeBeforeAutoClose);
		}
		
		private void ShowBorrowSuccessDialog(){
			GeneralDialogData dialogData = new GeneralDialogData ();
			dialogData.title = "Success";
			OutfitItemConfigData data = outfitItemConfigModel.GetItemById(borrowData.itemId);
			dialogData.message = "You've just borrowed: " + data.name + ", item will return to it's owner after 24 hours";
			float timeBeforeAutoClose	= 4;
			IGeneralDialogService.Show(dialogData, true, false, timeBeforeAutoClose);
		}
	}
}
