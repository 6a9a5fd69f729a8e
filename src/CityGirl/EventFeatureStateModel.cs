/*
 * Keeps the saved event features in step with the config model and handles unlocking. On
 * initialisation it adds a locked entry for each new config id, drops entries whose id no longer
 * has a config and re-links configs. It also unlocks features whose restrictions the player
 * already meets, caches the extra-event costs and saves once if anything changed. Later, features
 * are listed by type in config order and unlocked by purchase or by level and rank.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class EventFeatureStateModel : StateModel<EventFeatureStateData>
    {
        [Inject]
        public EventFeatureConfigModel configModel { get; set; }

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        protected override bool ValidateInit()
        {
            if (_data.items == null)
                _data.items = new List<EventFeatureData>();

            bool needsSave = false;

            // init missing ids from config
            List<EventFeatureConfigData> configs = configModel.GetAllConfigs().ToList();

            foreach (EventFeatureConfigData config in configs)
            {
                EventFeatureData item = _data.items.FirstOrDefault(i => i.id == config.id);

                if (item == null)
                {
                    _data.items.Add(new EventFeatureData(config));
                    needsSave = true;
                }
            }

            // get invalid ids
            List<EventFeatureData> idsToRemove = new List<EventFeatureData>();

            // Invalid entries are gathered first and removed afterwards, because removing from a
            // list while a foreach walks it throws.
            foreach (EventFeatureData item in _data.items)
            {
                EventFeatureConfigData config = configModel.GetConfig(item.id, false);

                if (config == null)
                {
                    idsToRemove.Add(item);
                    needsSave = true;
                }
                else
                {
                    // Configs are linked here, after loading, so IsOfType and GetConfig work on
                    // loaded items.
                    item.SetConfig(config);

                    // some features may be automatically unlocked by level
                    if (item.locked && playerStateModel.CanPlayerMatchRestrictions(config.restrictions))
                    {
                        item.locked = false;
                        needsSave = true;
                    }
                }
            }

            // remove invalid ids
            foreach (EventFeatureData item in idsToRemove)
            {
                _data.items.Remove(item);
            }

            // Caches the costs of the first feature of type ExtraEvent for GetExtraEventCost.
            _extraEventCosts = _data.items.FirstOrDefault(item => item.GetConfig().type == EventFeature.ExtraEvent).GetConfig().costs;

            if (needsSave)
            {
                Save();
            }

            return true;
        }

        public List<EventFeatureData> GetFeatures(string type)
        {
            // Sorted by each config's index; an unknown type logs an error and yields an empty
            // list.
            var items = _data.items.Where(item => item.IsOfType(type)).OrderBy(item => item.GetConfig().index);

            if (items.Count() == 0)
            {
                Logger.LogError(_loggerModule, "GetFeatures: called with illegal type=" + type);
            }

            return items.ToList();
        }

        private List<CostData> _extraEventCosts = new List<CostData>();

        public List<CostData> GetExtraEventCost()
        {
            return _extraEventCosts;
        }

        // APIS:

        // purchase by dollars
        public bool UnlockFeatureByPurchase(string id)
        {
            EventFeatureData item = _data.items.FirstOrDefault(i => i.id == id);

            if (item == null)
            {
                Logger.LogError(_loggerModule, "UnlockFeature: called with illegal id=" + id);
                return false;
            }

            // Unlocking an already unlocked feature still saves and returns the Save result.
            item.locked = false;

            return Save();
        }

        // unlock by level up
        public bool UnlockFeaturesByLevel()
        {
            var level = playerStateModel.GetState().level;
            var rank = playerStateModel.GetState().rank;

            bool change = false;

            foreach(var item in _data.items)
            {
                if (!item.locked)
                    continue;

                // Checks restrictions against the player's current level and rank, using
                // RestrictionData instead of the player model check used at initialisation.
                if(RestrictionData.IsUnlocked(item.GetConfig().restrictions, level, rank))
                {
                    item.locked = false;
                    change = true;
                }
            }

            // Saves only when something was unlocked; with no change it returns true without
            // saving.
            return !change || Save();
        }
    }

}
