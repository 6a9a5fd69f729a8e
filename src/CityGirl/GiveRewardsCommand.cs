/*
 * Adds the injected pickup rewards to the pending-rewards model, then dispatches the same pickup
 * data on the pop-pickup signal, so listeners see a model that is already updated.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl {
    // =======================================================================
    class GiveRewardsCommand : Command {
        [Inject] public PickupRewardData pickupRewardData { get; set; }

        [Inject] public PendingRewardsStateModel pendingRewardsStateModel { get; set; }
        [Inject] public PopPickupRewardsSignal popPickupRewardsSignal { get; set; }

        public override void Execute() {
            pendingRewardsStateModel.AddRewards(pickupRewardData.rewards);
            popPickupRewardsSignal.Dispatch(pickupRewardData);
        }
    }
}
