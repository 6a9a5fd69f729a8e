namespace TabTale.CityGirl
{
    using strange.extensions.command.impl;
    using System.Collections.Generic;

    public class PurchaseSlotCommand : BasePurchaseCommand
    {
        [Inject]
        public List<CostData> costData { get; set; }

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        [Inject]
        public PurchaseSlotResponseSignal purchaseSlotResponseSignal { get; set; }

        [Inject]
        public PartyCreateService partyService { get; set; }

        [Inject]
        public PendingRewardsStateModel pendingRewardsStateModel { get; set; }

        /// <summary>
        /// Adds a party slot and takes the costs when affordable; otherwise reports failure and
        /// opens the store.
        /// </summary>
        public override void Execute()
        {
            // Has to remount the check. Because in the middle of the purchasing process the player could
            // have spended the money wich he had. This is the case when the purchase command is triggered
            // automatically (optimiced UI)
            if (currencyStateModel.CanPlayerAffordCosts(costData))
            {
                // Purchase success.
                playerStateModel.AddPartySlot();
                // The slot is added before the costs are taken; both run only after the afford
                // check passed.
                currencyStateModel.DecreaseCosts(costData);
                PlayPurchaseSound(true);

                partyService.didPayForExtraEvent = true;

                var reward = new RewardItemData();
                // Only the first cost entry becomes a pending reward; indexing [0] throws on an
                // empty list before the null check runs.
                if (costData[0] != null)
                {
                    reward.type = costData[0].type;
                    reward.value = costData[0].value;

                    pendingRewardsStateModel.AddRewards(new List<RewardItemData>() { reward });
                    // The pending id is read after AddRewards, so it is taken to be assigned by
                    // that call.
                    partyService.extraEventPendingRewardId = reward.pendingId;
                }

                purchaseSlotResponseSignal.Dispatch(true);
            }
            else
            {
                // Purchase error. Not enought money
                purchaseSlotResponseSignal.Dispatch(false);
                OpenStore(costData, "PartyPurchaseSlot", string.Empty, string.Empty);
            }
        }
    }

    public class PurchaseSlotResponseSignal : strange.extensions.signal.impl.Signal<bool>{}
}
