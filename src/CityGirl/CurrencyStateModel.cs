/*
 * Applies every change to the player's currencies on top of CurrencyStateData. Each Increase or
 * Decrease method validates the amount and updates one field. It then dispatches that currency's
 * signal with a clone of the whole state and saves. The generic cost methods route CostData
 * entries by their type name to these methods and ignore names that are not currencies. Party
 * costs can be parked in the pending refund list with AddPartyRefund and given back with
 * RefundPartyCosts; any still pending are refunded automatically the next time the model
 * initialises.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
    public class CurrencyStateModel : StateModel<CurrencyStateData>
    {
        /// <summary>
        /// Each currency has its own signal; listeners receive a cloned snapshot of the whole
        /// currency state, so changing it does not affect the stored data.
        /// </summary>
        [Inject]
        public UpdateCashSignal updateCashSignal { get; set; }

        [Inject]
        public UpdateDiamondsSignal updateDiamondsSignal { get; set; }

        [Inject]
        public UpdateEducationPointsSignal updateEducationPointsSignal { get; set; }

        [Inject]
        public UpdateFitnessPointsSignal updateFitnessPointsSignal { get; set; }

        [Inject]
        public UpdateSocialPointsSignal updateSocialPointsSignal { get; set; }

        protected override bool ValidateInit()
        {
            // Loaded data may lack the list; an empty list lets the refund methods add and remove
            // without null checks.
            if(_data.pendingPartyRefunds == null)
                _data.pendingPartyRefunds = new List<CostData>();

            // Refunds still pending when the state loads are paid back here. Each increase already
            // saves, and the extra Save after Clear stores the emptied list so the same refund is
            // not paid again on the next start.
            if (_data.pendingPartyRefunds.Count() > 0)
            {
                RefundCosts(_data.pendingPartyRefunds);
                _data.pendingPartyRefunds.Clear();

                Save();
            }
            
            return true;
        }

        // increase wrappers

        public bool CheckIncreaseDelta(int current, int ammount, string Resource)
        {
            // Only positive amounts pass; zero or a negative amount logs a warning, and the caller
            // skips the change. The current value is used only in the message.
            if (ammount <= 0)
            {
                Logger.LogWarning(_loggerModule, "Increase " + Resource + ": called with illegal amount=" + ammount + " (current ammount=" + current + "). Action is canceled!");
                return false;
            }

            return true;
        }

        public void IncreaseCash(int ammount)
        {
            if(CheckIncreaseDelta(_data.cash, ammount, "Cash"))
            {
                _data.cash += ammount;

                // The signal is dispatched before Save, so listeners see the new value even if
                // saving fails.
                updateCashSignal.Dispatch(_data.Clone() as CurrencyStateData);

                Save();
            }
        }

        public void IncreaseDiamonds(int ammount)
        {
            if (CheckIncreaseDelta(_data.diamonds, ammount, "Diamonds"))
            {
                _data.diamonds += ammount;

                updateDiamondsSignal.Dispatch(_data.Clone() as CurrencyStateData);

                Save();
            }
        }

        public void IncreaseEducationPoints(int ammount)
        {
            if (CheckIncreaseDelta(_data.educationPoints, ammount, "EducationPoints"))
            {
                _data.educationPoints += ammount;

                updateEducationPointsSignal.Dispatch(_data.Clone() as CurrencyStateData);

                Save();
            }
        }

        public void IncreaseFitnessPoints(int ammount)
        {
            if (CheckIncreaseDelta(_data.fitnessPoints, ammount, "FitnessPoints"))
            {
                _data.fitnessPoints += ammount;

                updateFitnessPointsSignal.Dispatch(_data.Clone() as CurrencyStateData);

                Save();
            }
        }

        public void IncreaseSocialPoints(int ammount)
        {
            if (CheckIncreaseDelta(_data.socialPoints, ammount, "SocialPoints"))
            {
                _data.socialPoints += ammount;

                updateSocialPointsSignal.Dispatch(_data.Clone() as CurrencyStateData);

                Save();
            }
        }

        // decrease wrappers

        public bool CheckDecreaseDelta(int current, int ammount, string Resource)
        {
            // Amounts must run from 1 up to the current value. With 10 cash, an amount of 10 is
            // allowed and leaves 0, while 11 or 0 is rejected.
            if (ammount <= 0 || ammount > current)
            {
                Logger.LogWarning(_loggerModule, "Decrease " + Resource + ": called with illegal amount=" + ammount + " (current ammount=" + current + "). Action is canceled!");
                return false;
            }

            return true;
        }

        public void DecreaseCash(int ammount)
        {
            if (CheckDecreaseDelta(_data.cash, ammount, "Cash"))
            {
                _data.cash -= ammount;

                updateCashSignal.Dispatch(_data.Clone() as CurrencyStateData);

                Save();
            }
        }

        public void DecreaseDiamonds(int ammount)
        {
            if (CheckDecreaseDelta(_data.diamonds, ammount, "Diamonds"))
            {
                _data.diamonds -= ammount;

                updateDiamondsSignal.Dispatch(_data.Clone() as CurrencyStateData);

                Save();
            }
        }

        public void DecreaseEducationPoints(int ammount)
        {
            if (CheckDecreaseDelta(_data.educationPoints, ammount, "EducationPoints"))
            {
                _data.educationPoints -= ammount;

                updateEducationPointsSignal.Dispatch(_data.Clone() as CurrencyStateData);

                Save();
            }
        }

        public void DecreaseFitnessPoints(int ammount)
        {
            if (CheckDecreaseDelta(_data.fitnessPoints, ammount, "FitnessPoints"))
            {
                _data.fitnessPoints -= ammount;

                updateFitnessPointsSignal.Dispatch(_data.Clone() as CurrencyStateData);

                Save();
            }
        }

        public void DecreaseSocialPoints(int ammount)
        {
            if (CheckDecreaseDelta(_data.socialPoints, ammount, "SocialPoints"))
            {
                _data.socialPoints -= ammount;

                updateSocialPointsSignal.Dispatch(_data.Clone() as CurrencyStateData);

                Save();
            }
        }

        /* Generic Currency Handling:
         * Note most action are hard coded in the transaction model...
         */

        public int GetQuantity(string type)
        {
            return _data.GetQuantity(type);
        }

        /// <summary>
        /// Unknown type names do nothing; zero or negative amounts are rejected inside the specific
        /// increase method.
        /// </summary>
        public void IncreaseQuantity(string type, int amount)
        {
            if (type == "Cash")
            {
                IncreaseCash(amount);
            }
            else if (type == "Diamonds")
            {
                IncreaseDiamonds(amount);
            }
            else if (type == "EducationPoints")
            {
                IncreaseEducationPoints(amount);
            }
            else if (type == "FitnessPoints")
            {
                IncreaseFitnessPoints(amount);
            }
            else if (type == "SocialPoints")
            {
                IncreaseSocialPoints(amount);
            }
        }

        /// <summary>
        /// Pays the costs back, then drops the same entries from the pending refund list so they
        /// are not refunded again at the next initialisation.
        /// </summary>
        public void RefundPartyCosts(List<CostData> costs)
        {
            RefundCosts(costs);
            RemovePartyRefund(costs);
        }

        /// <summary>
        /// Each currency cost goes through its increase method, which dispatches a signal and saves
        /// once per entry. Non-currency types are skipped, and a non-positive value is rejected
        /// with a warning.
        /// </summary>
        public void RefundCosts(List<CostData> costs)
        {
            if (costs == null)
                return;

            foreach (var cost in costs)
            {
                if (cost.type == "Cash")
                {
                    IncreaseCash(cost.value);
                }

                if (cost.type == "Diamonds")
                {
                    IncreaseDiamonds(cost.value);
                }

                if (cost.type == "EducationPoints")
                {
                    IncreaseEducationPoints(cost.value);
                }

                if (cost.type == "FitnessPoints")
                {
                    IncreaseFitnessPoints(cost.value);
                }

                if (cost.type == "SocialPoints")
                {
                    IncreaseSocialPoints(cost.value);
                }
            }
        }

        public void DecreaseCosts(List<CostData> costs)
        {
            // The whole list is checked first, so nothing is taken when one cost is unaffordable;
            // nothing reports that case to the caller.
            if (costs == null || !CanPlayerAffordCosts(costs))
                return;

            foreach (var cost in costs)
            {
                DecreaseCost(cost);
            }
        }

        /// <summary>
        /// A null cost counts as paid. True is returned whenever the cost is affordable, including
        /// types that are not currencies, so true does not mean a value changed.
        /// </summary>
        public bool DecreaseCost(CostData cost)
        {
            if (cost == null)
                return true;
            
            if (!CanPlayerAffordCost(cost))
            {
                return false;
            }            

            if (cost.type == "Cash")
            {
                DecreaseCash(cost.value);
            }

            if (cost.type == "Diamonds")
            {
                DecreaseDiamonds(cost.value);
            }

            if (cost.type == "EducationPoints")
            {
                DecreaseEducationPoints(cost.value);
            }

            if (cost.type == "FitnessPoints")
            {
                DecreaseFitnessPoints(cost.value);
            }

            if (cost.type == "SocialPoints")
            {
                DecreaseSocialPoints(cost.value);
            }

            return true;
        }

        /// <summary>
        /// An empty or null list is affordable. Each cost is checked alone against the current
        /// balance.
        /// </summary>
        public bool CanPlayerAffordCosts(List<CostData> costs)
        {
            if (costs == null || costs.Count == 0)
                return true;

            foreach (var cost in costs)
            {
                if(!CanPlayerAffordCost(cost))
                {
                    return false;                    
                }
            }

            return true;
        }

        /// <summary>
        /// Only the five currency names are checked; any other type, such as a collectible id, is
        /// treated as affordable here.
        /// </summary>
        public bool CanPlayerAffordCost(CostData cost)
        {
            if (cost == null)
                return true;

            if (cost.type == "Cash" && cost.value > _data.cash)
                return false;
            if (cost.type == "Diamonds" && cost.value > _data.diamonds)
                return false;
            if (cost.type == "EducationPoints" && cost.value > _data.educationPoints)
                return false;
            if (cost.type == "FitnessPoints" && cost.value > _data.fitnessPoints)
                return false;
            if (cost.type == "SocialPoints" && cost.value > _data.socialPoints)
                return false;

            return true;
        }

        /// <summary>
        /// Appends the costs to the pending list and saves, so they survive a restart and are
        /// refunded at the next initialisation unless removed first.
        /// </summary>
        public bool AddPartyRefund(List<CostData> costs)
        {
            if (costs == null)
                return true;

            _data.pendingPartyRefunds.AddRange(costs);

            return Save();
        }

        bool RemovePartyRefund(List<CostData> costs)
        {
            if (costs == null)
                return true;

            foreach (CostData cost in costs)
            {
                // List.Remove drops only the first matching entry per cost, so a cost added twice
                // stays once unless it also appears twice here.
                _data.pendingPartyRefunds.Remove(cost);
            }

            return Save();
        }

        /// <summary>
        /// Empties the pending list without paying anything back.
        /// </summary>
        public bool ClearPartyRefunds()
        {
            _data.pendingPartyRefunds.Clear();

            return Save();
        }
    }

    /// <summary>
    /// Signal types carrying the cloned currency state; CurrencyStateModel dispatches one after
    /// changing the matching currency.
    /// </summary>
    public class UpdateCashSignal : strange.extensions.signal.impl.Signal<CurrencyStateData> { }
    public class UpdateDiamondsSignal : strange.extensions.signal.impl.Signal<CurrencyStateData> { }
    public class UpdateEducationPointsSignal : strange.extensions.signal.impl.Signal<CurrencyStateData> { }
    public class UpdateFitnessPointsSignal : strange.extensions.signal.impl.Signal<CurrencyStateData> { }
    public class UpdateSocialPointsSignal : strange.extensions.signal.impl.Signal<CurrencyStateData> { }
}
