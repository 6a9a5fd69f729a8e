/*
 * Preloads asset bundles named in a serialized list of fetch steps. HandleStaticBundles walks the
 * list in order and hands each step to a handler chosen by its type. Scene steps go to the scene
 * manager that ModuleInitializer stores. Item steps fetch both a prefab and its thumbnail.
 * Inventory and store steps first look up models in the Strange game context held by the
 * StrangeRoot module, then fetch the assets those models name. ModuleInitializer has to run before
 * any Scene step is handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using TabTale.AssetManagement;
using TabTale.SceneManager;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class BundleFetcher : Module
    {
        /// <summary>
        /// Decides which handler HandleFetch calls and what the step's name means: the scene name
        /// for Scene, the item asset name for Item, the shop name for StoreItems, and nothing for
        /// Inventory, which ignores it.
        /// </summary>
        public enum FetchType
        {
            Scene,
            Item,
            Inventory,
            StoreItems,
        }

        [Serializable]
        public class FetchStep
        {
            public FetchType type;
            /// <summary>
            /// Listed steps default to Availability.Local, while the public handlers default to
            /// LocalArchived when called directly.
            /// </summary>
            public Availability level = Availability.Local;
            public string name = string.Empty;
        }

        public List<FetchStep> fetches;

        private ISceneManager _sceneManager;

        protected override IEnumerator ModuleInitializer()
        {
            // Until this runs, _sceneManager is null and any Scene step would fail.
            _sceneManager = _serviceResolver.Get<ISceneManager>();
            yield break;
        }

        public void HandleStaticBundles()
        {
            //fetch everything in the list
            for (var i = 0; i < fetches.Count; i++)
            {
                HandleFetch(fetches[i]);
            }
        }

        private void HandleFetch(FetchStep fetch)
        {
            // A type with no case here falls through, and nothing is fetched for that step.
            switch (fetch.type)
            {
                case FetchType.Scene:
                    HandleScene(fetch.name, fetch.level);
                    break;
                case FetchType.Item:
                    HandleItem(fetch.name, fetch.level);
                    break;
                case FetchType.Inventory:
                    HandleInventory(fetch.level);
                    break;
                case FetchType.StoreItems:
                    HandleShopItems(fetch.name, fetch.level);
                    break;
            }
        }

        public void HandleScene(string sceneName, Availability level = Availability.LocalArchived)
        {
            _sceneManager.FetchScene(sceneName, level);
        }

        private void HandleItem(string itemName, Availability level)
        {
            var itemBundle = itemName;
            // Each item costs two fetches at the same level: the prefab named by itemName and a
            // thumbnail whose name ItemPropertyData.GetAssetThumb derives from it.
            var thumbBundle = ItemPropertyData.GetAssetThumb(itemName);
            GameApplication.Instance.AssetManager.FetchAsset<GameObject>(itemBundle, level);
            GameApplication.Instance.AssetManager.FetchAsset<GameObject>(thumbBundle, level);
        }

        public void HandleAsset(string prefabName, Availability level = Availability.LocalArchived)
        {
            GameApplication.Instance.AssetManager.FetchAsset<GameObject>(prefabName, level);
        }
        
        private void HandleInventory(Availability level)
        {
            // Inventory and shop steps depend on StrangeRoot having built its GameContext. Each
            // missing link is logged and the step is skipped rather than thrown.
            var root = _moduleContainer.Get<StrangeRoot>();
            if (root == null)
            {
                Logger.LogError(LoggerModules.AssetManager, "no strange root == very strange");
                return;
            }
            var context = root.GameContext;
            var inventoryModel = context.injectionBinder.GetInstance<InventoryStateModel>();
            if (inventoryModel == null)
            {
                Logger.LogError(LoggerModules.AssetManager, "unable to obtain inventory model - cannot fetch inventory bundles!");
                return;
            }
            var inventory = inventoryModel.GetState();
            if (inventory == null)
            {
                Logger.LogWarning(LoggerModules.AssetManager, "no inventory found - unable to fetch it");
                return;
            }
            // ToList takes a snapshot of the names before fetching. Each pair's First and Second
            // are passed straight to FetchAsset.
            var typedAssetNames = inventory.GetAssetNames().ToList();
            foreach (var ti in typedAssetNames)
            {
                GameApplication.Instance.AssetManager.FetchAsset(ti.First, ti.Second, level);
            }
        }

        public void HandleShopItems(string storeName, Availability level = Availability.LocalArchived)
        {
            var root = _moduleContainer.Get<StrangeRoot>();
            if (root == null)
            {
                Logger.LogError(LoggerModules.AssetManager, "no strange root == very strange");
                return;
            }
            var context = root.GameContext;
            var shopConfigModel = context.injectionBinder.GetInstance<OutfitItemConfigModel>();
            if (shopConfigModel == null)
            {
                Logger.LogError(LoggerModules.AssetManager, "failure to obtain shop config model - unable to fetch items");
                return;
            }
            // Each store item goes through HandleItem, so a shop of 3 items issues 6 fetches: 3
            // prefabs and 3 thumbnails.
            var shopItems = shopConfigModel.GetItemsOfShop(storeName);
            foreach (var storeItem in shopItems)
            {
                HandleItem(storeItem.itemProperty.asset, level);
            }
        }
    }
}
