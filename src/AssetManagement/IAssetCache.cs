/*
 * Asset store that can also release a given asset; instances come from IAssetManager.GetCache with
 * a size.
 */
using UnityEngine;
using System;

namespace TabTale.AssetManagement
{
    public interface IAssetCache : IAssetStore
    {
        void Release(UnityEngine.Object asset);
    }
}
