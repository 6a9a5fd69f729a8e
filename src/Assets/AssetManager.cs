/*
 * Resolves asset names to engine objects in two ways: synchronously through GetResource, and
 * asynchronously through requests that a coroutine on this component serves one frame later.
 * InitService must finish before bundle lookups work. It takes the bundle manager and, when the
 * configuration holds an asset catalog, builds the catalog that BundleOf consults. Without a
 * catalog, assets are looked up only in the library and the engine's resources. The private
 * library is shared state: AddResources and RemoveResources edit it, and Load writes back each
 * asset it gets through the bundle branch, so later requests and QueryAsset find that asset in
 * memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale.AssetManagement;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TabTale
{
    /// <summary>
    /// The asset manager service, a component of the application object. An asset is found, in
    /// order, in its resource library (assets added to it and assets loaded before), among the
    /// engine's resources, or, when the asset catalog names its bundle, in that bundle (through the
    /// bundle manager). An asset of a bundle that is not here comes as a blank placeholder object.
    /// </summary>
    public class AssetManager : MonoService, IAssetManager
    {
        /// <summary>
        /// Holds assets by name, with several types allowed per name. GetResource, QueryAsset and
        /// Load read it first, so anything added here shadows an engine resource of the same name
        /// and type.
        /// </summary>
        private readonly ResourceLibrary _library = new ResourceLibrary();
        private IBundleManager _bundleManager;
        private AssetCatalog _catalog;
        /// <summary>
        /// Created on first use by Placeholder and reused for every later placeholder; null until
        /// then.
        /// </summary>
        private Transform _placeholders;

        public IBundleManager BundleManager
        {
            get { return _bundleManager; }
        }

        protected override IEnumerator InitService(IServiceResolver resolver)
        {
            // Runs the base initialisation to its end and passes on each value it yields, so the
            // bundle manager and configuration are fetched only after the base coroutine finishes.
            var baseInit = base.InitService(resolver);
            while (baseInit.MoveNext())
            {
                yield return baseInit.Current;
            }

            // May be null. Every bundle step checks it, and without it a catalogued asset that is
            // in neither the library nor Resources is delivered as null.
            _bundleManager = resolver.Get<IBundleManager>();
            var configuration = resolver.Get<IConfigurationService>();
            if (configuration != null)
            {
                var catalog = configuration.GetConfiguration(Configurations.AssetCatalog);
                // A missing or null-valued catalog leaves _catalog null, which makes BundleOf
                // return null for every path.
                if (catalog != null && !catalog.IsNull)
                {
                    _catalog = AssetCatalog.Create(catalog);
                }
            }
        }

        public T GetResource<T>(string name) where T : Object
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // Checks the library, then Resources.Load, and never reaches bundles. An asset that
            // exists only in a bundle gives null here until a request has loaded it into the
            // library.
            return _library.GetResource<T>(name) ?? Resources.Load<T>(name);
        }

        public void AddResources(Index<string, Object> resources)
        {
            _library.AddResources(resources);
        }

        public void AddResources(IDictionary<string, Object> resources)
        {
            _library.AddResources(resources);
        }

        public void RemoveResources(IEnumerable<string> names)
        {
            _library.RemoveResources(names);
        }

        public IRequest<string, TAsset> RequestAsset<TAsset>(string path) where TAsset : Object
        {
            var request = new ValueRequest<string, TAsset>(path);
            // The request is returned before anything loads. Load yields a frame first, so a
            // listener added right after this call is registered before delivery.
            StartCoroutine(Load(path, typeof(TAsset), asset => request.Deliver(asset as TAsset)));
            return request;
        }

        public IRequest<string, Object> RequestAsset(string path, Type type)
        {
            var request = new ValueRequest<string, Object>(path);
            StartCoroutine(Load(path, type, request.Deliver));
            return request;
        }

        public IBatchRequest<string, TAsset> RequestBatch<TAsset>(IEnumerable<string> paths) where TAsset : Object
        {
            var requests = new List<IRequest<string, TAsset>>();
            // A null path list gives an empty batch.
            foreach (var path in paths ?? new string[0])
            {
                requests.Add(RequestAsset<TAsset>(path));
            }
            return new BatchRequest<string, TAsset>(requests, new Dictionary<string, TAsset>());
        }

        public void FetchAsset<TAsset>(string path, Availability availabilityLevel) where TAsset : Object
        {
            FetchAsset(path, typeof(TAsset), availabilityLevel);
        }

        /// <summary>
        /// Brings the bundle of a catalogued asset to the availability; other assets are here.
        /// </summary>
        public void FetchAsset(string path, Type type, Availability availabilityLevel)
        {
            string bundle = BundleOf(path, type);
            // Without a bundle manager, even catalogued assets are left alone.
            if (bundle != null && _bundleManager != null)
            {
                _bundleManager.PrepareBundle(bundle, availabilityLevel);
            }
        }

        public Availability QueryAsset<TAsset>(string assetName) where TAsset : Object
        {
            if (_library.GetResource<TAsset>(assetName) != null)
            {
                return Availability.Memory;
            }
            // Unlike Load, this reports a catalogued asset by its bundle's availability before
            // Resources is tried.
            string bundle = BundleOf(assetName, typeof(TAsset));
            if (bundle != null && _bundleManager != null)
            {
                return _bundleManager.QueryBundle(bundle);
            }
            // Remote is the answer for anything found in neither the library, a known bundle nor
            // Resources, such as an uncatalogued name with no resource file.
            return Resources.Load<TAsset>(assetName) != null ? Availability.Local : Availability.Remote;
        }

        public IAssetCache GetCache(int size)
        {
            // Each call makes a separate cache with its own held list; all caches share this
            // manager's library.
            return new AssetCache(this, size);
        }

        private string BundleOf(string path, Type type)
        {
            // Null means no bundle: there is no catalog, the path is empty, or the catalog has no
            // entry for that path and type.
            if (_catalog == null || string.IsNullOrEmpty(path))
            {
                return null;
            }
            var entry = _catalog.GetAssetEntry(path, type);
            if (entry == null || entry.IsNull)
            {
                return null;
            }
            return (string)entry["bundle"];
        }

        /// <summary>
        /// Served on a later frame, as a load is; what is loaded from a bundle joins the library.
        /// </summary>
        private IEnumerator Load(string path, Type type, Action<Object> done)
        {
            // Yields once before any lookup, so delivery never happens inside the RequestAsset
            // call, even for an asset already in the library.
            yield return null;
            Object asset = string.IsNullOrEmpty(path) ? null : _library.GetResource<Object>(path);
            // Takes the first library entry under the path. If that entry is not of the requested
            // type, the lookup falls through to Resources.
            if (asset != null && !type.IsInstanceOfType(asset))
            {
                asset = null;
            }
            if (asset == null && !string.IsNullOrEmpty(path))
            {
                asset = Resources.Load(path, type);
            }
            // Bundles are tried only when neither the library nor Resources had the asset.
            string bundleName = asset == null ? BundleOf(path, type) : null;
            if (bundleName != null && _bundleManager != null)
            {
                IAssetBundle bundle = null;
                // The listener may run inside AddListener if the bundle request has already
                // delivered. served records delivery either way, so the wait loop exits at once or
                // on the frame the bundle arrives.
                bool served = false;
                var bundleRequest = _bundleManager.RequestBundle(bundleName);
                bundleRequest.AddListener((r, b) =>
                {
                    bundle = b;
                    served = true;
                });
                while (!served)
                {
                    yield return null;
                }

                // A null bundle means the bundle manager could not provide it; the placeholder
                // step below then decides what is delivered.
                if (bundle != null)
                {
                    var entry = _catalog.GetAssetEntry(path, type);
                    // The catalog entry may name the asset differently inside its bundle; without
                    // nameInBundle, the path itself is used.
                    string nameInBundle = (string)entry["nameInBundle"] ?? path;
                    var load = bundle.LoadAsync(nameInBundle, type);
                    while (!load.isDone)
                    {
                        yield return null;
                    }
                    asset = load.asset;
                    // The bundle is released right after its one asset is read; the asset itself
                    // is kept in the library below.
                    bundle.Release();
                }
                if (asset == null)
                {
                    Logger.LogWarning(LoggerModules.AssetManager, "bundle " + bundleName + " of asset " + path + " is not here - a blank placeholder stands in");
                    // Only GameObject or plain Object requests get a placeholder. For other types,
                    // asset stays null and is delivered as null.
                    asset = Placeholder(path, type);
                }
                if (asset != null)
                {
                    // Filing a placeholder under the path means later requests and QueryAsset get
                    // the same blank object, reported as Memory, without asking the bundle manager
                    // again.
                    _library.AddResources(new Dictionary<string, Object> { { path, asset } });
                }
            }
            // Reached whenever the coroutine finishes, so the request is delivered, with null when
            // nothing was found.
            done(asset);
        }

        /// <summary>
        /// A blank prefab (kept under an inactive holder, so only its copies live).
        /// </summary>
        private Object Placeholder(string path, Type type)
        {
            if (type != typeof(GameObject) && type != typeof(Object))
            {
                return null;
            }
            if (_placeholders == null)
            {
                var holder = new GameObject("AssetPlaceholders");
                holder.SetActive(false);
                holder.transform.SetParent(transform, false);
                _placeholders = holder.transform;
            }
            // Named after the path so placeholders can be told apart in the hierarchy.
            var placeholder = new GameObject(path);
            placeholder.transform.SetParent(_placeholders, false);
            return placeholder;
        }

        /// <summary>
        /// A view on the manager's store that remembers what it handed out, up to its size (the
        /// oldest is forgotten first), until released.
        /// </summary>
        private class AssetCache : IAssetCache
        {
            private readonly AssetManager _manager;
            private readonly int _size;
            /// <summary>
            /// Kept oldest first: Hold appends new assets and drops index 0 while over the size.
            /// </summary>
            private readonly List<Object> _held = new List<Object>();

            public AssetCache(AssetManager manager, int size)
            {
                _manager = manager;
                // A size of zero or less is raised to 1, so a cache holds at least the last asset
                // delivered.
                _size = Math.Max(1, size);
            }

            public IRequest<string, TAsset> RequestAsset<TAsset>(string path) where TAsset : Object
            {
                var request = _manager.RequestAsset<TAsset>(path);
                // Added before Load's one-frame delay ends, so Hold sees the delivered asset.
                request.AddListener((r, asset) => Hold(asset));
                return request;
            }

            public IRequest<string, Object> RequestAsset(string path, Type type)
            {
                var request = _manager.RequestAsset(path, type);
                request.AddListener((r, asset) => Hold(asset));
                return request;
            }

            public IBatchRequest<string, TAsset> RequestBatch<TAsset>(IEnumerable<string> paths) where TAsset : Object
            {
                var requests = new List<IRequest<string, TAsset>>();
                foreach (var path in paths)
                {
                    requests.Add(RequestAsset<TAsset>(path));
                }
                return new BatchRequest<string, TAsset>(requests, new Dictionary<string, TAsset>());
            }

            public void Release(Object asset)
            {
                // Removes one occurrence only; an asset delivered twice is held twice and needs
                // two releases.
                _held.Remove(asset);
            }

            private void Hold(Object asset)
            {
                if (asset == null)
                {
                    return;
                }
                _held.Add(asset);
                // Example: with size 2 holding A and B, holding C makes the list A, B, C, and the
                // loop then drops A, leaving B and C.
                while (_held.Count > _size)
                {
                    _held.RemoveAt(0);
                }
            }
        }
    }

    public static class AssetManagerExtensions
    {
        /// <summary>
        /// The asset of the name, delivered through a request, as RequestAsset delivers it.
        /// </summary>
        public static IRequest<string, T> GetResourceAsync<T>(this IAssetManager assetManager, string name) where T : Object
        {
            return assetManager.RequestAsset<T>(name);
        }
    }
}
