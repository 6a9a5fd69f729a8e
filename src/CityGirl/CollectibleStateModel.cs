/*
 * Tracks how many of each collectible the player owns, working on the item list in
 * CollectibleStateData and persisting each change through the base model's Save. Items are found
 * by id with a linear search. Adding creates an entry for an unknown id, while reducing refuses
 * unknown ids and amounts above the stored quantity. Cost checks skip the five currency type
 * names, so a mixed cost list can be checked here. DecreaseCosts checks the whole list before
 * reducing anything.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
    public class CollectibleStateModel : StateModel<CollectibleStateData>
    {
        /// <summary>
        /// Loaded data may lack a list; creating an empty one lets the other methods search it
        /// without null checks.
        /// </summary>
        protected override bool ValidateInit()
        {
            if (_data.items == null)
                _data.items = new List<CollectibleItemData>();

            return true;
        }

        // Collectible item:
        // Note: all transactions updates are made to the quantity of the collectible item (CollectibleItemData.quantity)

        // Increase collectible quantity

        public bool AddCollectible(string id, int quantity = 1)
        {
            // An id not yet owned gets a new entry starting at zero before the quantity is added;
            // the default amount is one.
            var collectibleItem = _data.items.FirstOrDefault(item => item.id == id);

            if (collectibleItem == null)
            {
                collectibleItem = new CollectibleItemData();
                collectibleItem.id = id;

                _data.items.Add(collectibleItem);
            }

            collectibleItem.quantity += quantity;

            return Save();
        }

        // Reduce collectible quantity

        public bool ReduceCollectible(string id, int quantity)
        {
            var collectibleItem = _data.items.FirstOrDefault(item => item.id == id);

            if (collectibleItem == null)
            {
                Logger.LogError(_loggerModule, "Illegal attempt to reduce quantity of collectible not owned by the player: id=" + id);
                return false;
            }

            // Reducing to exactly zero is allowed, e.g. quantity 3 minus 3 leaves 0, while 3 minus
            // 4 logs an error and changes nothing.
            if (collectibleItem.quantity < quantity)
            {
                Logger.LogError(_loggerModule, "Illegal attempt to reduce " + quantity + " from collectible item " + collectibleItem.ToLogString());
                return false;
            }

            collectibleItem.quantity -= quantity;

            return Save();
        }

        public bool DecreaseCosts(List<CostData> costs)
        {
            if (costs == null)
                return true;

            bool res = true;

            // Affordability is checked for all costs first, so a list that cannot be paid leaves
            // every quantity untouched.
            if (!CanPlayerAffordCosts(costs))
            {
                return false;
            }

            foreach (var cost in costs)
            {
                // The &= operator evaluates every ReduceCollectible call, so later costs are still
                // reduced when an earlier one returns false.
                res &= ReduceCollectible(cost.type, cost.value);
            }

            return res;
        }

        public int GetQuantity(string id)
        {
            var collectibleItem = _data.items.FirstOrDefault(item => item.id == id);

            // Unknown ids count as zero.
            return collectibleItem != null ? collectibleItem.quantity : 0;
        }

        public bool CanPlayerAffordCosts(List<CostData> costs)
        {
            if (costs == null || costs.Count == 0)
                return true;

            // Find costs with type of collectible items
            foreach (var cost in costs)
            {
                if (  cost.type == "Cash" 
                   || cost.type == "Diamonds"
                   || cost.type == "EducationPoints"
                   || cost.type == "FitnessPoints"
                   || cost.type == "SocialPoints")
                {
                    continue; // these costs are not collectibles
                }

                var collectible = _data.items.FirstOrDefault(item => item.id == cost.type);

                if (collectible == null || collectible.quantity < cost.value)
                {
                    return false;
                }
            }

            return true;
        }

        public bool CanPlayerAffordCost(CostData cost)
        {
            if (cost.type == "Cash"
               || cost.type == "Diamonds"
               || cost.type == "EducationPoints"
               || cost.type == "FitnessPoints"
               || cost.type == "SocialPoints")
            {
                return true; // these costs are not collectibles
            }

            var collectible = _data.items.FirstOrDefault(item => item.id == cost.type);

            if (collectible == null || collectible.quantity < cost.value)
            {
                return false;
            }

            return true;
        }
    }
}
