/*
 * Sells a cash pack. Execute looks up the sale config by id and takes its costs. It then plays the
 * non-diamond purchase sound and dispatches a single Cash reward as pickup data, from the origin
 * toward the target canvas, with instant collect on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl {
    // =======================================================================
    public class StoreBuyCashCommand : BasePurchaseCommand {
        [Inject] public string id { get; set; }
        [Inject] public Vector3 origin { get; set; }
        [Inject] public Canvas targetCanvas { get; set; }

        [Inject] public ResourceSaleConfigModel resourceSaleConfigModel { get; set; }
        [Inject] public GivePickupRewardsSignal givePickupRewardsSignal { get; set; }

        public override void Execute() {
            var sale = resourceSaleConfigModel.GetConfig(id, true);

            currencyStateModel.DecreaseCosts(sale.costs);

            var rewardItemData = new RewardItemData();
            rewardItemData.type = "Cash";
            // Example: a sale with quantity 500 gives one reward of type Cash and value 500.
            rewardItemData.value = sale.quantity;
            PlayPurchaseSound(false);
            givePickupRewardsSignal.Dispatch(new PickupRewardData(new List<RewardItemData> {rewardItemData}, origin, true, targetCanvas));
        }
    }
}
