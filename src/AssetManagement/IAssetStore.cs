/*
 * Request-based asset loading by path: one typed asset, one asset of a runtime Type, or a batch of
 * paths. Each returns a request keyed by the path string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TabTale.AssetManagement
{
    public interface IAssetStore
    {
        IRequest<string, TAsset> RequestAsset<TAsset>(string path) where TAsset : UnityEngine.Object;

        IRequest<string, UnityEngine.Object> RequestAsset(string path, Type type);

        IBatchRequest<string, TAsset> RequestBatch<TAsset>(IEnumerable<string> paths) where TAsset : UnityEngine.Object;
    }
}
