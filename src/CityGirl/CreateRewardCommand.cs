/*
 * Turns a reward id into pending rewards and announces them. Execute asks the pending-rewards
 * model to create rewards for the injected id, then dispatches the pop-pickup signal with those
 * rewards, the screen position and the instant-collect flag.
 */
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.CityGirl {
    // =======================================================================
    public class CreateRewardCommand : Command {
        [Inject] public string id { get; set; }
        [Inject] public Vector3 screenPos { get; set; }
        [Inject] public bool instantCollect { get; set; }

        [Inject] public PopPickupRewardsSignal popPickupRewardsSignal { get; set; }
        [Inject] public PendingRewardsStateModel pendingRewardsStateModel { get; set; }

        public override void Execute() {
            var createdRewards = pendingRewardsStateModel.CreateRewards(id);
            // If the id creates no rewards, the command stops here and no pickup signal is
            // dispatched.
            if (createdRewards.Count == 0) {
                return;
            }
            
            popPickupRewardsSignal.Dispatch(new PickupRewardData(createdRewards, screenPos, instantCollect));
        }
    }

    // =======================================================================
    public class CreateRewardRequestSignal : Signal<string, Vector3, bool> {
    }
}
