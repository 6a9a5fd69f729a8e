/*
 * Buys one outfit item by id. Execute finds the item config and stops if the item is unknown or
 * already owned. It then grants the item free during the first tutorial, or charges its costs and
 * grants it when the player can afford it, or reverts the preview and opens the store.
 * PurchaseItem plays the sound, adds the item to inventory, updates missions for the current
 * scene's shop and dispatches the buy-complete signal.
 */
using TabTale.SceneManager;
using UnityEngine;

namespace TabTale.CityGirl {
    // =======================================================================
    public class OutfitItemBuyCommand : BasePurchaseCommand {
        [Inject] public string itemId { get; set; }

        [Inject] public OutfitStateModel outfitStateModel { get; set; }
        [Inject] public InventoryStateModel inventoryStateModel { get; set; }
        [Inject] public MissionStateModel missionStateModel { get; set; }

        [Inject] public OutfitItemConfigModel outfitItemConfigModel { get; set; }
        [Inject] public SceneConfigModel sceneConfigModel { get; set; }

        [Inject] public BackToCurrentOutfitSignal backToCurrentOutfitSiganl { get; set; }
        [Inject] public OutfitItemBuyCompleteSignal outfitItemBuyCompleteSignal { get; set; }
        [Inject] public ISceneManager sceneManager { get; set; }
        [Inject] public TutorialStateModel tutorialStateModel { get; set; }

        public override void Execute() {
            var itemConfigData = outfitItemConfigModel.GetConfig(itemId, true);
            if (itemConfigData == null) {
                Logger.LogError("OutfitItemBuyCommand", $"Execute item {itemId } not found " );
                return;
            }

            // An owned item is a no-op: no charge, no sound, no signal.
            if (inventoryStateModel.HasOwnedItem(itemId)) {
                return;
            }

            // During the first tutorial the item is granted without checking or taking its costs.
            if (tutorialStateModel.IsFirstTutorialActive) {
                PurchaseItem(itemConfigData);
            } else if (currencyStateModel.CanPlayerAffordCosts(itemConfigData.costs)) {
                currencyStateModel.DecreaseCosts(itemConfigData.costs);
                PurchaseItem(itemConfigData);
            } else {
                // Go back to previous outfit before dispatching open store, or there will be a gap.
                backToCurrentOutfitSiganl.Dispatch();

                OpenStore(itemConfigData.costs, "OutfitItem", itemConfigData.id, itemConfigData.name);
            }
        }

        private void PurchaseItem(OutfitItemConfigData item) {
            // Only the first cost entry decides the sound, by checking whether it is in diamonds.
            PlayPurchaseSound(CostData.IsDiamonds(item.costs[0]));

            inventoryStateModel.AddItemToInventory(item, PlayerId.Get("0"), string.Empty);

            // If the scene is missing from the scene table, the purchase still completes. Only the
            // mission update is skipped, and an error is logged.
            var sceneConfig = sceneConfigModel.GetConfig(sceneManager.CurrentScene, false);
            if (sceneConfig != null) {
                missionStateModel.UpdateOutfitPurchase(item, sceneConfig.shopId);
            } else {
                Logger.LogError("OutfitItemBuyCommand", $"Execute item {itemId} current scene not found in scene table - not checking mission updates!");
            }

            outfitItemBuyCompleteSignal.Dispatch(item);
        }
    }
}
