/*
 * Charges a list of costs and reports the result through PurchaseResponseSignal. The first cost's
 * type picks the path: Energy is charged from the player state, and any other type is charged as
 * currency through the inherited currency model. A failure answers false and opens the store.
 */
namespace TabTale.CityGirl
{
    using strange.extensions.command.impl;
    using System.Collections.Generic;

    public class PurchaseCommand : BasePurchaseCommand
    {
        [Inject]
        public List<CostData> costs { get; set; }

        [Inject]
        public string itemType { get; set; }

        [Inject]
        public PurchaseResponseSignal purchaseResponseSignal { get; set; }

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        public override void Execute()
        {
            // No costs or null costs, just purchase
            if (costs.IsNullOrEmpty())
            {
                purchaseResponseSignal.Dispatch(true);
                return;
            }

            // Only the first entry selects the path. With costs [Energy 5, Coins 100], the energy
            // path runs and charges 5 energy.
            if (costs[0].type == "Energy")
            {
                HandleEnergyCost();
            }
            else
            {
                HandleCurrencyCost();
            }
        }

        void HandleEnergyCost()
        {
            var energyCost = costs[0].value;
            if (playerStateModel.CanPlayerAffordEnergy(energyCost))
            {
                playerStateModel.UseEnergy(energyCost);
                purchaseResponseSignal.Dispatch(true);
            }
            else
            {
                OnCantAffordCosts();
            }
        }

        void HandleCurrencyCost()
        {
            // The whole list goes to both the affordability check and the deduction.
            if (currencyStateModel.CanPlayerAffordCosts(costs))
            {
                currencyStateModel.DecreaseCosts(costs);
                purchaseResponseSignal.Dispatch(true);
            }
            else
            {
                OnCantAffordCosts();
            }
        }

        void OnCantAffordCosts()
        {
            // False is dispatched before the store opens, so listeners hear of the failure first.
            purchaseResponseSignal.Dispatch(false);
            OpenStore(costs, itemType, string.Empty, string.Empty);
        }
    }
}
