using System;
using System.Collections.Generic;

namespace TabTale.AssetManagement
{
    /// <summary>
    /// A place assets come from, as an asset store.
    /// </summary>
    public interface IAssetSource : IAssetStore
    {
    }

    /// <summary>
    /// The requests an asset source serves, each source in its own way.
    /// </summary>
    public abstract partial class AssetSource
    {
        public abstract IRequest<string, TAsset> RequestAsset<TAsset>(string path) where TAsset : UnityEngine.Object;

        public abstract IRequest<string, UnityEngine.Object> RequestAsset(string path, Type type);

        public abstract IBatchRequest<string, TAsset> RequestBatch<TAsset>(IEnumerable<string> paths) where TAsset : UnityEngine.Object;
    }
}
