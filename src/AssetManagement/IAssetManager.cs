/*
 * Central asset service that combines the store, resource library and service contracts. It
 * exposes a bundle manager and adds fetching at a chosen availability level, querying an asset's
 * level, and sized caches.
 */
using TabTale;
using System;
using UnityEngine;

namespace TabTale.AssetManagement
{
    public interface IAssetManager : IInterface, IAssetStore, IResourceLibrary, IService
    {
        IBundleManager BundleManager { get; }

        void FetchAsset<TAsset>(string path, Availability availabilityLevel) where TAsset : UnityEngine.Object;

        void FetchAsset(string path, Type type, Availability availabilityLevel);

        Availability QueryAsset<TAsset>(string assetName) where TAsset : UnityEngine.Object;

        IAssetCache GetCache(int size);
    }
}
