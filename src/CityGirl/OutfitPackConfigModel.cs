/*
 * Chooses an outfit pack to offer and prices it. SelectPack filters matching packs, narrows each
 * pack's five slot lists to items the player does not own and then to items
 * GetAvailableItemsSubset allows for the level and rank, and drops packs whose HasViableSelection
 * fails after each step. RandmizeByLevel then orders the remaining packs and the first one is
 * taken. Both selection methods call SelectItems, look up each chosen id's item config, sum the
 * item costs into costsBeforeDiscount and write a discounted copy to costsAfterDiscount. The
 * tutorial pack is found by its id, skips the filters and gets a discount of 100.
 */
namespace TabTale.CityGirl
{
    using TabTale;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class OutfitPackConfigModel : ConfigModel<OutfitPackConfigData>
    {
        [Inject]
        public OutfitItemConfigModel itemConfigModel
        {
            get;
            set;
        }

        [Inject]
        public InventoryStateModel inventoryStateModel
        {
            get;
            set;
        }

        [Inject]
        public GeneralParameterConfigModel generalParameterModel
        {
            get;
            set;
        }

        [Inject]
        public OutfitItemConfigModel outfitConfigModel
        {
            get;
            set;
        }

        [Inject]
        public SelectionPoolConfigModel selectionPoolModel
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the stored entry with the tutorial id without cloning it, so the item and cost
        /// fields are set on that entry itself.
        /// </summary>
        public OutfitPackConfigData SelectPackForTutorial()
        {
            OutfitPackConfigData pack = this._configs.FirstOrDefault(item => item.id == "CreatePartyTutorial_FreeOutfit");
            pack.SelectItems();
            pack.itemsInfo = (from id in pack.itemsIds
                select this.itemConfigModel.GetConfig(id, false)).ToList();
            foreach (OutfitItemConfigData itemInfo in pack.itemsInfo)
            {
                // AddCosts takes the running list and the item's costs, and its result replaces
                // the list, so costs build up over all chosen items.
                pack.costsBeforeDiscount = CostData.AddCosts(pack.costsBeforeDiscount, itemInfo.costs);
            }
            pack.costsAfterDiscount = (from item in pack.costsBeforeDiscount select item.Clone()).ToList<CostData>();
            // A discount argument of 100 is passed for this pack, and the same value is recorded
            // in pack.discount.
            CostData.GiveDiscount(ref pack.costsAfterDiscount, 100);
            pack.discount = 100;
            return pack;
        }

        /// <summary>
        /// Returns null at whichever stage no pack is left: none match eventType, dressCode and
        /// level, none still has unowned items, none has items available at level and rank, or the
        /// ordering yields nothing.
        /// </summary>
        public OutfitPackConfigData SelectPack(string eventType, string dressCode, int level, int rank)
        {
            // The tutorial pack is excluded here, and the filters below reassign the item-list
            // fields on these cloned objects.
            List<OutfitPackConfigData> packs = (from config in from config in this._configs
                where (config.id != "CreatePartyTutorial_FreeOutfit") && config.MatchConditions(eventType, dressCode, level)
                select config select config.Clone() as OutfitPackConfigData).ToList<OutfitPackConfigData>();
            if (packs.Count<OutfitPackConfigData>() == 0)
            {
                return null;
            }
            // maxLevel is the highest minLevel among all matching packs, taken before the owned
            // and level filters, so it can be higher than the minLevel of every pack that survives
            // them.
            int maxLevel = packs.Max<OutfitPackConfigData>(config => config.minLevel);
            List<OutfitPackConfigData> unownedPacks = this.CleanOwnedItems(packs);
            if (unownedPacks.Count<OutfitPackConfigData>() == 0)
            {
                return null;
            }
            List<OutfitPackConfigData> availablePacks = this.CleanHighLevelItems(unownedPacks, level, rank);
            if (availablePacks.Count<OutfitPackConfigData>() == 0)
            {
                return null;
            }
            List<OutfitPackConfigData> randomizedPacks = this.RandmizeByLevel(availablePacks);
            if (randomizedPacks.Count<OutfitPackConfigData>() == 0)
            {
                return null;
            }
            // Because of the ordering, this is a random pick among the surviving packs that share
            // the highest minLevel.
            OutfitPackConfigData pack = randomizedPacks.First<OutfitPackConfigData>();
            int discount = 50;
            // Example: if the matching packs have minLevel 3 and 5 and only the 3 survives
            // filtering, the low-level discount parameter is used; if a 5 survives, the discount
            // comes from the PartyOutfitPackDiscount pool, or 50 when that returns null.
            if (pack.minLevel == maxLevel)
            {
                SelectionPoolConfigData discountSelection = this.selectionPoolModel.SelectByProbability("PartyOutfitPackDiscount", true);
                discount = (discountSelection != null) ? discountSelection.selectedItem.value : 50;
            }
            else
            {
                discount = this.generalParameterModel.GetInt("PartyOutfitLowLevelPackDiscount", 50);
            }
            pack.SelectItems();
            pack.itemsInfo = (from id in pack.itemsIds
                select this.itemConfigModel.GetConfig(id, false)).ToList();
            foreach (OutfitItemConfigData itemInfo in pack.itemsInfo)
            {
                pack.costsBeforeDiscount = CostData.AddCosts(pack.costsBeforeDiscount, itemInfo.costs);
            }
            // Each cost is cloned before GiveDiscount, so costsAfterDiscount can be changed
            // through ref while costsBeforeDiscount keeps the summed totals.
            pack.costsAfterDiscount = (from item in pack.costsBeforeDiscount select item.Clone()).ToList<CostData>();
            CostData.GiveDiscount(ref pack.costsAfterDiscount, discount);
            pack.discount = discount;
            return pack;
        }

        /// <summary>
        /// Replaces each slot list of the passed packs with the ids GetUnownedItemIds returns, then
        /// keeps only the packs whose HasViableSelection is true.
        /// </summary>
        private List<OutfitPackConfigData> CleanOwnedItems(List<OutfitPackConfigData> packs)
        {
            foreach (OutfitPackConfigData data in packs)
            {
                data.itemsFeet = this.inventoryStateModel.GetUnownedItemIds(data.itemsFeet);
                data.itemsLegs = this.inventoryStateModel.GetUnownedItemIds(data.itemsLegs);
                data.itemsTorso = this.inventoryStateModel.GetUnownedItemIds(data.itemsTorso);
                data.itemsBody = this.inventoryStateModel.GetUnownedItemIds(data.itemsBody);
                data.itemsAccessory = this.inventoryStateModel.GetUnownedItemIds(data.itemsAccessory);
            }
            return (from pack in packs
                where pack.HasViableSelection()
                select pack).ToList<OutfitPackConfigData>();
        }

        /// <summary>
        /// Same pattern as CleanOwnedItems, but each slot list is narrowed by
        /// GetAvailableItemsSubset for the given level and rank.
        /// </summary>
        private List<OutfitPackConfigData> CleanHighLevelItems(List<OutfitPackConfigData> packs, int level, int rank)
        {
            foreach (OutfitPackConfigData data in packs)
            {
                data.itemsFeet = this.outfitConfigModel.GetAvailableItemsSubset(data.itemsFeet, level, rank);
                data.itemsLegs = this.outfitConfigModel.GetAvailableItemsSubset(data.itemsLegs, level, rank);
                data.itemsTorso = this.outfitConfigModel.GetAvailableItemsSubset(data.itemsTorso, level, rank);
                data.itemsBody = this.outfitConfigModel.GetAvailableItemsSubset(data.itemsBody, level, rank);
                data.itemsAccessory = this.outfitConfigModel.GetAvailableItemsSubset(data.itemsAccessory, level, rank);
            }
            return (from pack in packs
                where pack.HasViableSelection()
                select pack).ToList<OutfitPackConfigData>();
        }

        /// <summary>
        /// Orders packs by descending minLevel and shuffles them within each level. When the
        /// current group is empty, it moves every remaining pack with the highest minLevel into the
        /// group, then draws one at random per pass. Example: minLevels 5, 5 and 3 give the two 5s
        /// in random order, then the 3.
        /// </summary>
        private List<OutfitPackConfigData> RandmizeByLevel(List<OutfitPackConfigData> packs)
        {
            List<OutfitPackConfigData> remainingPacks = packs.ToList<OutfitPackConfigData>();
            List<OutfitPackConfigData> currentLevelPacks = new List<OutfitPackConfigData>();
            List<OutfitPackConfigData> result = new List<OutfitPackConfigData>();
            while ((remainingPacks.Count > 0) || (currentLevelPacks.Count > 0))
            {
                if (currentLevelPacks.Count == 0)
                {
                    int maxLevel = remainingPacks.Max(pack => pack.minLevel);
                    currentLevelPacks = (from pack in remainingPacks
                        where pack.minLevel == maxLevel
                        select pack).ToList<OutfitPackConfigData>();
                    foreach (OutfitPackConfigData item in currentLevelPacks)
                    {
                        remainingPacks.Remove(item);
                    }
                }
                OutfitPackConfigData selected = currentLevelPacks.SelectRandom<OutfitPackConfigData>(1).FirstOrDefault<OutfitPackConfigData>();
                currentLevelPacks.Remove(selected);
                result.Add(selected);
            }
            return result;
        }
    }
}
