/*
 * Action button that charges a cost before acting. SetCost stores the CostData and sets how many
 * clicks fill the button, by cost type. DoAction spends Cash, Diamonds or one Energy and then runs
 * the base action, or opens the store instead when the player cannot afford it.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class CostActionButtonView : ActionButtonView
    {
        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        [Inject]
        public IGeneralDialogService generalDialog { get; set; }

        [Inject]
        public OpenStoreSignal openStoreSignal { get; set; }

        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        public CostData CostData { get { return _costData; } }
        private CostData _costData;

        public override void SetCost(CostData data)
        {
            base.SetCost(data);

            _costData = data;
            
            SetNumClicksByType();
        }

        void SetNumClicksByType()
        {
            switch(_costData.type)
            {
                case "Cash":
                case "Diamonds":
                    // Currency costs fill in one click, while energy needs one click per unit,
                    // e.g. value 3 needs 3 clicks.
                    numOfClicksToFill = 1;
                    break;
                case "Energy":
                    numOfClicksToFill = _costData.value;
                    break;
            }
        }

        protected override void DoAction()
        {
            var costs = new List<CostData>();
            costs.Add(_costData);

            switch (_costData.type)
            {
            case "Cash":
            case "Diamonds":
                // check if should open store
                if (currencyStateModel.CanPlayerAffordCosts(costs))
                {
                    currencyStateModel.DecreaseCosts(costs);
                } else
                {
                    OpenStorePanel();
                    return;
                }
                
                break;
            case "Energy":
                // Each energy action charges 1, matching one click per unit.
                if (playerStateModel.CanPlayerAffordEnergy(1))
                {
                    playerStateModel.UseEnergy(1);
                } else
                {
                    OpenStorePanel();
                    return;
                }
                
                break;
            }

            // Reached only after payment; a type other than Cash, Diamonds or Energy runs with no
            // charge.
            base.DoAction();
        }

        void OpenStorePanel()
        {
            // The store opens on the cost's type, with a placement such as "EnergyAction" and this
            // button's id.
            var data = new OpenStoreData(_costData.type, _costData.type + "Action", id, string.Empty);
            openStoreSignal.Dispatch(data);
        }
    }
}
