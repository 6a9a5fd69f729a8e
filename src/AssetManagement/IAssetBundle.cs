/*
 * Contract for a loaded bundle: it loads a typed asset by name asynchronously, lists its asset
 * keys, and can be released.
 */
using TabTale;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TabTale.AssetManagement
{
    public interface IAssetBundle
    {
        void Release();

        AssetBundleRequest LoadAsync(string name, Type type);

        IEnumerable<AssetIdentity.Key> AssetIdentities { get; }
    }

}
