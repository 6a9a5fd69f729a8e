/*
 * Buys a discounted outfit pack. Execute checks the player's currency against the pack's
 * discounted costs. If the player can't afford them, it opens the store and reports false.
 * Otherwise it deducts the costs, applies the outfit, adds every item to the inventory and reports
 * true. The currency model and OpenStore come from the base purchase command.
 */
using System;
using TabTale;
using strange.extensions.command.impl;
using UnityEngine;
using System.Linq;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.CityGirl
{
    public class BuySuggestedOutfitCommand : BasePurchaseCommand
    {
        public BuySuggestedOutfitCommand() { }

        [Inject]
        public OutfitPackConfigData suggestedOutfitData { get; set; }

        [Inject]
        public BuySuggestedOutfitResponse buySuggestedOutfitResponse { get; set; }

        [Inject]
        public PartyCreateService partyCreateService { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public ShowAvatarRotateSignal showAvatarRotateSignal { get; set; }

        public override void Execute()
        {
            var canPlayerAffordCost = currencyStateModel.CanPlayerAffordCosts(suggestedOutfitData.costsAfterDiscount);

            if(!canPlayerAffordCost)
            {
                // The store gets the pack id and the pack's item ids joined with commas, so items
                // a and b give "a,b".
                OpenStore(suggestedOutfitData.costsAfterDiscount, "SuggestedOutfit", suggestedOutfitData.id, String.Join(",", suggestedOutfitData.itemsIds.ToArray()) );
                buySuggestedOutfitResponse.Dispatch(false);
            }
            else
            {
                BuySuggestedOutfit();
            }
        }

        /// <summary>
        /// Runs only after Execute has confirmed the discounted costs are affordable, so the
        /// deduction comes first.
        /// </summary>
        private void BuySuggestedOutfit()
        {
            currencyStateModel.DecreaseCosts(suggestedOutfitData.costsAfterDiscount);
            PlayPurchaseSound(true);
			partyCreateService.UpdateOutfitAndClose(suggestedOutfitData);
            // Each item is added with two empty strings for its extra arguments.
            suggestedOutfitData.itemsInfo.ForEach(item => inventoryStateModel.AddItemToInventory(item, String.Empty, String.Empty));
            buySuggestedOutfitResponse.Dispatch(true);
            // The success response is dispatched before the avatar-rotate signal is sent with
            // false.
            showAvatarRotateSignal.Dispatch(false);
        }
    }

    public class BuySuggestedOutfitResponse : strange.extensions.signal.impl.Signal<bool>
	{

	}
}
