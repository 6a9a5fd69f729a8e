/*
 * Caches loaded prefabs by asset key by wrapping a MapValueCache, which is given this class's load
 * and unload routines, a size limit and a channel count. Request, lookup, retain and release calls
 * pass straight to that inner cache. Its RequestServed, Hit and Miss events are re-raised as this
 * object's own events. Loading runs as a coroutine on the application's coroutine factory and asks
 * the asset manager for the prefab. Unloading only counts evictions and occasionally asks Unity to
 * free unused assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale.AssetManagement;

namespace TabTale.CityGirl.AvatarSystem
{
	public class PrefabCache : IValueCache<string, GameObject>
	{
		/// <summary>
		/// Reads GameApplication.Instance during construction, so the application, its asset
		/// manager and its coroutine factory must already be set up.
		/// </summary>
		public PrefabCache(int maxSize, int numChannels)
		{
			_application = GameApplication.Instance;
			_assetManager = _application.AssetManager;
			_coroutineFactory = GameApplication.Instance.CoroutineFactory;
			_cache = new MapValueCache<string, GameObject>(_coroutineFactory, LoadPrefab, UnloadPrefab, maxSize, numChannels);
			_cache.RequestServed += OnRequestServed;
			_cache.Miss += OnMiss;
			_cache.Hit += OnHit;
		}

		#region IValueCache<string,GameObject> implementation

		/// <summary>
		/// Each event starts with an empty handler, so the forwarders can raise it without a null
		/// check even when nobody has subscribed.
		/// </summary>
		public event Action<IRequest<string, GameObject>> RequestServed = r => { };

		public event Action<string> Miss = v => { };

		public event Action<string, GameObject> Hit = (k, v) => { };

		public IRequest<string, GameObject> FindRequest(string key)
		{
			return _cache.FindRequest(key);
		}

		public IRequest<string, GameObject> Request(string key)
		{
			return _cache.Request(key);
		}

		public IBatchRequest<string, GameObject> RequestBatch(IEnumerable<string> keys)
		{
			return _cache.RequestBatch(keys);
		}

		public GameObject Get(string key)
		{
			return _cache.Get(key);
		}

		public int ActiveRequestsCount
		{
			get
			{
				return _cache.ActiveRequestsCount;
			}
		}

		public int PendingRequestsCount
		{
			get
			{
				return _cache.PendingRequestsCount;
			}
		}

		private void OnRequestServed(IRequest<string, GameObject> request)
		{
			RequestServed(request);
		}

		private void OnHit(string key, GameObject value)
		{
			Hit(key, value);
		}

		private void OnMiss(string key)
		{
			Miss(key);
		}

		#endregion

		#region IValueStore<string,GameObject> implementation

		public int Size
		{
			get
			{
				return _cache.Size;
			}
		}

		public int RetainedItemCount
		{
			get
			{
				return _cache.RetainedItemCount;
			}
		}

		public IBatchRequest<string, GameObject> RequestBatch(IEnumerable<string> keys, bool retain)
		{
			return _cache.RequestBatch(keys, retain);
		}

		public GameObject Get(string key, bool retain)
		{
			return _cache.Get(key, retain);
		}

		public IRequest<string, GameObject> Request(string key, bool retain)
		{
			return _cache.Request(key, retain);
		}

		public void Release(GameObject value)
		{
			_cache.Release(value);
		}

		#endregion

		#region Loading Implementation

		/// <summary>
		/// Polls once per frame until the asset request's listener fires, then detaches the
		/// listener. A null result is logged as a warning and handed on as null, so the cache
		/// receives a null value rather than an exception.
		/// </summary>
		private IEnumerator LoadPrefab(string key, Action<GameObject> handler)
		{
			GameObject prefab = null;
			bool done = false;
			Action<IRequest<string, GameObject>, GameObject> listener = (IRequest<string, GameObject> s, GameObject r) =>
			{
				prefab = r;
				done = true;
			};

			var prefabRequest = _assetManager.RequestAsset<GameObject>(key);

			prefabRequest.AddListener(listener);

			while (!done)
			{
				yield return null;
			}

			prefabRequest.RemoveListener(listener);

			if (prefab == null)
			{
                Logger.LogWarning(LoggerModules.AvatarSystem, string.Format("failed to load prefab {0}", key));
				handler(null);
				yield break;
			}

			handler(prefab);
		}
		/// <summary>
		/// Does not destroy the prefab. Each non-null unload increments a counter; once it passes
		/// maximumUnloadsBeforeGarbageCollection, Resources.UnloadUnusedAssets runs and the counter
		/// resets to zero. With the default of 5, this happens on every sixth unload.
		/// </summary>
		void UnloadPrefab(GameObject prefab)
		{
			if (prefab == null)
			{
			    Logger.LogError(LoggerModules.AvatarSystem, string.Format("attempt to unload a null prefab!"));
				return;
			}

			++_countUnloads;
			if (_countUnloads > maximumUnloadsBeforeGarbageCollection)
			{
				_countUnloads = 0;
				Resources.UnloadUnusedAssets();
			}
		}

		#endregion
		#region PrefabCache Custom functions

		public bool ContainsKey(string key)
		{
			return _cache.ContainsKey(key);
		}
		public void Add(string key, GameObject value, bool retain)
		{
			_cache.Add(key, value, retain);
		}

		#endregion
		private readonly IAssetManager _assetManager;
		private readonly IGameApplication _application;
		private readonly ICoroutineFactory _coroutineFactory;
		private MapValueCache<string, GameObject> _cache;
		private int _countUnloads;
		/// <summary>
		/// Public and mutable, so the threshold can be changed after construction. A value of 0
		/// triggers the unused-asset sweep on every unload.
		/// </summary>
		public int maximumUnloadsBeforeGarbageCollection = 5;
	}
}
