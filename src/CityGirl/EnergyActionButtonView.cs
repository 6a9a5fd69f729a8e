/*
 * Energy-only action button: the clicks needed equal the energy cost, and each action spends one
 * energy or, at zero energy, opens the Energy store without acting.
 */
using strange.extensions.signal.impl;
using System;

namespace TabTale.CityGirl
{
    public class EnergyActionButtonView : ActionButtonView
    {
        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        [Inject]
        public IGeneralDialogService generalDialog { get; set; }

        [Inject]
        public OpenStoreSignal openStoreSignal { get; set; }
        
        public override void SetCost(int amount)
        {
            base.SetCost(amount);
            numOfClicksToFill = amount;
        }

        protected override void DoAction()
        {
            // Only exactly zero opens the store; any other value spends one energy and runs the
            // base action.
            if(playerStateModel.GetState().energy == 0)
            {
                openStoreSignal.Dispatch(new OpenStoreData("Energy", "EnergyAction", id, String.Empty));
            }
            else
            {
                playerStateModel.UseEnergy(1);
                base.DoAction();
            }
        }
    }
}
