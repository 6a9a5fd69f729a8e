/*
 * Manages avatar display as a module that keeps three caches: prefabs, item bindings and player
 * avatars. ModuleInitializer must run before anything else, because it builds those caches, the
 * persistent item container and the underwear items, and all later methods depend on them. Showing
 * an avatar by its data requests it from the avatar cache and wraps that request in AvatarRequest,
 * which calls ShowAvatar once the avatar arrives. ShowAvatar places and poses the avatar and then
 * raises PlayerAvatarShown. The cacher methods return coroutine factories that load prefabs
 * asynchronously into the prefab cache and can then wait for an avatar to be cached. The local
 * player avatar is created lazily once and reused after that.
 */
#define LOG_ERROR
#define LOG_WARNING

using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using TabTale;
using TabTale.AssetManagement;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	public class AvatarEngine : Module, IAvatarEngine
	{
		public const string LocalPlayerId = "";
		private IAssetManager _assetManager;

		public AvatarWalkParameters walkParameters;

		[ReadOnly]
		public int itemsCached;

		[ReadOnly]
		public int avatarsCached;

		[ReadOnly]
		public int prefabsCached;

		[ReadOnly]
		public int retainedItems;

		IDictionary<AttachmentPoint,ICollection<OutfitTarget>> _pointsToTargets;
		/// <summary>
		/// Holds the underwear item for each attachment point, filled during initialization;
		/// CreateLocalPlayerAvatar hands the whole map to each new local avatar's doll.
		/// </summary>
		DefaultingDictionary<AttachmentPoint,DressupItem> _undearwearItems = new DefaultingDictionary<AttachmentPoint, DressupItem>(null);

		[Serializable]
		public class UndergarmentDefintion
		{
			public string attachmentPointName;
			public GameObject prefab;
		}

		/// <summary>
		/// An entry whose attachment point name resolves to null is skipped. A prefab that has no
		/// DressupItem component is destroyed right after it is instantiated.
		/// </summary>
		public UndergarmentDefintion[] underwear;

		/// <summary>
		/// These sizes are read only when ModuleInitializer builds the caches, so changing them
		/// later does not resize the caches. numChannels goes to all three caches.
		/// </summary>
		public int bindingCacheSize = 50;
		public int prefabCacheSize = 50;
		public int playerCacheSize = 8;
		public int numChannels = 3;
		public Vector3 nowhere = new Vector3 (10000f, 10000f, 10000f);
		GameObject _itemContainer;
		GameObject _trash;

		IValueCache<BindingKey,IDressupItemBinding> _bindingCache;
		PrefabCache _prefabCache;
		IValueCache<AvatarData,PlayerAvatar> _playerAvatars;

		public GameObject playerPrefab;

		public GameObject localPlayerPrefab;

		public GameObject localPlayerAvatarObject;
		LocalPlayerAvatar _localPlayerAvatar;

		/// <summary>
		/// Starts with an empty handler, so ShowAvatar can raise the event without a null check.
		/// </summary>
		public event Action<PlayerAvatar> PlayerAvatarShown = (PlayerAvatar playerAvatar) => {};

		/// <summary>
		/// Empty override; setup is done in ModuleInitializer instead.
		/// </summary>
		protected override void Awake()
		{
		}

		public IValueCache<BindingKey, IDressupItemBinding> BindingCache{ get { return _bindingCache; } }

		public AvatarWalkParameters WalkParameters{ get { return walkParameters; } }

		/// <summary>
		/// On the first call this creates the local avatar under the item container; later calls
		/// reuse it. It requires localPlayerPrefab to carry a LocalPlayerAvatar component.
		/// </summary>
		public LocalPlayerAvatar ShowLocalAvatar (AvatarShowParameters showParams)
		{
			CacheLocalPlayerAvatar ();
			return ShowAvatar (_localPlayerAvatar, showParams) as LocalPlayerAvatar;
		}

		/// <summary>
		/// Returns a factory rather than a running coroutine. Each call of the factory starts a
		/// fresh CacheItems enumeration, and nothing loads until that enumeration is stepped.
		/// </summary>
		public Func<IEnumerator> GetPrefabsCacher (IEnumerable<string> prefabsPaths)
		{
			return () => CacheItems (prefabsPaths);
		}

		public Func<IEnumerator> GetPrefabsCacher (AvatarData avatarData)
		{
			return GetPrefabsCacher (avatarData.GetAssetPaths ());
		}

		/// <summary>
		/// Combines, through EnumerableAction.Concat, a step that loads the avatar's asset prefabs
		/// with a step that waits for the avatar cache to produce the avatar.
		/// </summary>
		public Func<IEnumerator> GetAvatarCacher (AvatarData avatarData)
		{
			return EnumerableAction.Concat (
				() => CacheItems (avatarData.GetAssetPaths ()),
				() => CacheAvatar (avatarData)
			);
		}

		/// <summary>
		/// Only deactivates the item; the binding stays in the binding cache.
		/// </summary>
		public void HideBinding (IDressupItemBinding binding)
		{
			binding.Item.gameObject.SetActive (false);
		}

		/// <summary>
		/// If creation fails, the field stays null, so a later call tries again.
		/// </summary>
		public PlayerAvatar CacheLocalPlayerAvatar ()
		{
			if (_localPlayerAvatar == null) {
				_localPlayerAvatar = CreateLocalPlayerAvatar (_itemContainer.transform);
			}
			return _localPlayerAvatar;
		}

		public PlayerAvatar ShowAvatar (PlayerAvatar avatar, AvatarShowParameters showParams)
		{
			// The avatar is parented and posed before the event fires, so handlers see it already
			// placed.
			PrepareAvatar (avatar, showParams);
			PlayerAvatarShown (avatar);
			return avatar;
		}

		public void ReleaseBinding (IDressupItemBinding binding)
		{
			_bindingCache.Release (binding);
		}

		private void DoNothing (PlayerAvatar playerAvatar)
		{

		}

		/// <summary>
		/// The returned request shows the avatar by itself when the cache delivers it, so callers
		/// only need to listen for the result.
		/// </summary>
		public IRequest<AvatarData,PlayerAvatar> ShowAvatar (AvatarData avatarData, AvatarShowParameters showParams)
		{
			var cacheRequest = _playerAvatars.Request (avatarData, true);
			return new AvatarRequest (cacheRequest, this, showParams);
		}

		public void HideAvatar (PlayerAvatar playerAvatar)
		{
			if (playerAvatar == null) {
				return;
			}

			// Before initialization the container does not exist yet, so the avatar is hidden with
			// no parent.
			var parent = _itemContainer != null ? _itemContainer.transform : null;
			playerAvatar.Hide (parent);
			_playerAvatars.Release (playerAvatar);
		}

		/// <summary>
		/// Unlike CacheLocalPlayerAvatar, the first access here creates the avatar with no parent,
		/// at the scene root.
		/// </summary>
		public LocalPlayerAvatar LocalPlayerAvatar {
			get {
				if (_localPlayerAvatar == null) {
					_localPlayerAvatar = CreateLocalPlayerAvatar ();
				}
				return _localPlayerAvatar;
			}
		}

		#region IModule implementation

		protected override IEnumerator ModuleInitializer ()
		{
			// The target registries are set up before anything that might look targets up.
			CustomizationTarget.Init ();
			OutfitTarget.Init ();

			_assetManager = _serviceResolver.Get<IAssetManager>();
			_prefabCache = new PrefabCache (prefabCacheSize, numChannels);
			// The binding cache is built on top of the prefab cache, so the prefab cache has to be
			// created first.
			_bindingCache = new BindingCache (_prefabCache, this, bindingCacheSize, numChannels);
			_playerAvatars = new AvatarsCache (this, playerCacheSize, numChannels);

			_itemContainer = new GameObject ("AvatarEngine-Container");
			_trash = new GameObject ("AvatarEngine-Trash");
			// Both containers survive scene loads, so the items parented under them persist too.
			GameObject.DontDestroyOnLoad (_itemContainer);
			GameObject.DontDestroyOnLoad (_trash);
			_itemContainer.transform.position = nowhere;
			_trash.transform.position = nowhere;


			// Falls back to a default instance when none is assigned.
			if (walkParameters == null) {
				walkParameters = ScriptableObject.CreateInstance<AvatarWalkParameters> ();
			}

			foreach (var ud in underwear) {
				var point = AttachmentPoint.Get (ud.attachmentPointName);
				if (point != null) {
					var go = GameObject.Instantiate (ud.prefab) as GameObject;
					if (go != null) {
						var item = go.GetComponent<DressupItem> ();
						if (item != null) {
							_undearwearItems [point] = item;
							GameObject.DontDestroyOnLoad (go);
						} else {
							GameObject.DestroyObject (go);
						}
					}
					// Yields one frame after each resolved entry, spreading the underwear
					// instantiation over several frames.
					yield return null;
				}
			}
		}

		/// <summary>
		/// Instantiates the player prefab, moves it under the container, applies outfit and
		/// customization, and names it after the player; a PlayerId of "42" gives "player_42".
		/// </summary>
		PlayerAvatar LoadPlayerAvatar (AvatarData avatarData)
		{			
			DebugLoadingView.SetText("==LoadPlayerAvatar");
			if (playerPrefab == null) {
				Logger.LogError (LoggerModules.AvatarSystem, "playerPrefab is null - unable to create avatars!");
				return null;
			}
			var player = GameObject.Instantiate (playerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			GameObject.DontDestroyOnLoad (player);

			DebugLoadingView.SetText("==LoadPlayerAvatar instantiated");

			// Passing false keeps the local zero position, so the player sits at the container's
			// position.
			player.transform.SetParent (_itemContainer.transform, false);

			var playerAvatar = player.GetComponent<PlayerAvatar> ();
			playerAvatar.SetOutfitToDoll (avatarData.Outfit.items);
			playerAvatar.SetCustomizationToDoll (avatarData.Customization.items);

			player.name = "player_" + avatarData.PlayerId;
			return playerAvatar;
		}

		public GameObject  ItemContainer {
			get{ return _itemContainer; }
		}

		void UnloadPlayerAvatar (PlayerAvatar playerAvatar)
		{
			if (playerAvatar == null) {
				Logger.LogError (LoggerModules.AvatarSystem, "attempt to unload a null player avatar!");
				return;
			}

			// Each attached binding goes back to the binding cache before the avatar object is
			// destroyed.
			foreach (var child in playerAvatar.AttachedItems) {
				_bindingCache.Release (child);
			}

			GameObject.DestroyObject (playerAvatar.gameObject);
		}

		GameObject LoadPrefab (string key)
		{
			// A synchronous load; on a miss it logs an error and returns null.
			var prefab = _assetManager.GetResource<GameObject> (key);
			if (prefab == null) {
				Logger.LogError (LoggerModules.AvatarSystem, string.Format ("unable to load prefab {0}", key));
				return null;
			}

			return prefab;
		}

		void UnloadPrefab (GameObject prefab)
		{
			if (prefab == null) {
				Logger.LogError (LoggerModules.AvatarSystem, string.Format ("attempt to unload a null prefab!"));
				return;
			}
		}

		public void ShowBinding(IDressupItemBinding binding)
		{
			binding.Item.gameObject.SetActive(true);
		}

		IEnumerator CacheItems (IEnumerable<string> itemNames)
		{
			// Skips names the prefab cache already holds and starts an asynchronous load for each
			// remaining one. ToList starts all these loads at once on the first step.
			var cacheRequests = itemNames.Where(n => !_prefabCache.ContainsKey(n)).Select(delegate(string n) {
				var r = _assetManager.GetResourceAsync<GameObject>(n);
				// Declared as null first so the delegate can refer to itself and unsubscribe once
				// it has fired.
				Action<IRequest<string, GameObject>, GameObject> listener = null;
				listener = delegate(IRequest<string, GameObject> req, GameObject o) {
					r.RemoveListener(listener);
					if (o != null) {
						_prefabCache.Add(n, o, false);
					} else {
						Logger.LogWarning(LoggerModules.AvatarSystem, string.Format("failure to load prefab {0}", n));
					}
				};
				r.AddListener(listener);

				return r as ICancellable;
			}).ToList();

			itemsCached = cacheRequests.Count;
			// Polls once per frame and drops finished requests; itemsCached shows how many are
			// still pending. With 5 names and 2 already cached, it starts at 3 and falls to 0 as
			// the loads finish.
			while (cacheRequests.Any())
			{
				cacheRequests.RemoveAll(r => r != null && r.Done);
				itemsCached = cacheRequests.Count;
				yield return null;
			}
		}

		IEnumerator CacheAvatar (AvatarData avatarData)
		{
			var cacheRequest = _playerAvatars.Request (avatarData, true);
			var done = false;
			// The listener only sets the flag; the loop below yields each frame until it does.
			cacheRequest.AddListener (delegate(IRequest<AvatarData, PlayerAvatar> r, PlayerAvatar a) {
				done = true;
			});
			while (!done) {
				yield return null;
			}
		}

		/// <summary>
		/// Wraps CacheLocalPlayerAvatar as a coroutine that finishes on its first step.
		/// </summary>
		IEnumerator _CacheLocalPlayerAvatar()
		{
			DebugLoadingView.SetText("_CacheLocalPlayerAvatar");
			CacheLocalPlayerAvatar ();
			yield break;
		}

		void PrepareAvatar (PlayerAvatar playerAvatar, AvatarShowParameters showParams)
		{
			playerAvatar.Show (showParams.parent);

			// A null poseState sets the pose without a state, an empty one picks a random state of
			// the pose, and any other value is used as given.
			if (showParams.poseState != null) {
				var state = showParams.poseState != string.Empty ? showParams.poseState : showParams.pose.GetRandomStateName ();
				playerAvatar.AnimationController.SetPose (showParams.pose, state);
			} else {
				playerAvatar.AnimationController.SetPose (showParams.pose);
			}
		}

		/// <summary>
		/// Destroys the item's GameObject outright instead of returning the binding to the cache.
		/// </summary>
		public void DestroyBinding (IDressupItemBinding binding)
		{
			if(binding != null && binding.Item != null)
				DestroyItem (binding.Item);
			else 
				Logger.LogWarning (LoggerModules.AvatarSystem, "Cannot destroy binding, it's already null.");
		}

		public IDressupItemBinding BindItem (AvatarDoll doll, DressupItem item)
		{
			if (item == null) {
				Logger.LogWarning (LoggerModules.AvatarSystem, string.Format ("attempt to create binding for null item!"));
				return null;
			}
			if (doll == null) {
				Logger.LogWarning (LoggerModules.AvatarSystem, string.Format ("attempt to create binding for null doll!"));
				return null;
			}

			// CreateItem leaves items inactive, so the item is activated before the doll binds it.
			item.gameObject.SetActive (true);
			return doll.BindItem (item);
		}

		void DestroyItem (DressupItem item)
		{
			if (item == null) {
				Logger.LogWarning (LoggerModules.AvatarSystem, string.Format ("attempt to destroy a null item!"));
				return;
			}
			GameObject.DestroyObject (item.gameObject);
		}

		/// <summary>
		/// Instantiates a persistent copy under the container and returns its DressupItem inactive,
		/// ready for BindItem. If the prefab lacks that component, the copy is destroyed and null
		/// is returned.
		/// </summary>
		public DressupItem CreateItem (GameObject prefab)
		{
			if (prefab == null) {
				Logger.LogError (LoggerModules.AvatarSystem, "attempting to create an item from a null prefab!!");
				return null;
			}

			var go = GameObject.Instantiate (prefab) as GameObject;
			GameObject.DontDestroyOnLoad (go);
			go.transform.SetParent (_itemContainer.transform, false);
			var item = go.GetComponent<DressupItem> ();
			if (item == null) {
				Logger.LogWarning (LoggerModules.AvatarSystem, string.Format ("DressupItem script not found on item {0}", go.name));
				GameObject.Destroy (go);
				return null;
			}
			go.SetActive (false);
			return item;
		}

		LocalPlayerAvatar CreateLocalPlayerAvatar (Transform parent = null)
		{
			DebugLoadingView.SetText ("==CreateLocalPlayerAvatar: Start");
			if (localPlayerPrefab == null) {
				Logger.LogError (LoggerModules.AvatarSystem, "missing local player prefab!");
				return null;
			}
			localPlayerAvatarObject = GameObject.Instantiate (localPlayerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			if (localPlayerAvatarObject == null) {
				Logger.LogError (LoggerModules.AvatarSystem, "failed to instantiate local player avatar!");
				return null;
			}
			DebugLoadingView.SetText ("==CreateLocalPlayerAvatar: Instantiated");

			GameObject.DontDestroyOnLoad (localPlayerAvatarObject);

			// With no parent, the avatar stays at the scene root.
			if (parent != null) {
				localPlayerAvatarObject.transform.SetParent (parent, false);
			}

			var avatar = localPlayerAvatarObject.GetComponent<LocalPlayerAvatar> ();
			if (avatar == null) {
				Logger.LogError (LoggerModules.AvatarSystem, "local avatar prefab was instantiated, but does not include a LocalPlayerAvatar script!");
				GameObject.DestroyObject (localPlayerAvatarObject);
				return null;
			}

			// Every local avatar shares the single underwear map built during initialization.
			avatar.Doll.SetUnderwear(_undearwearItems);
			DebugLoadingView.SetText ("==CreateLocalPlayerAvatar: SetUnderwear");

			return avatar;
		}

		public IRequest<BindingKey, IDressupItemBinding> RequestBinding (AvatarDoll avatarDoll, string resourceName)
		{
			// The key combines doll and resource name, so the same resource on two dolls yields
			// two separate bindings.
			var key = new BindingKey (avatarDoll, resourceName);
			return _bindingCache.Request (key, true);
		}

		public IBatchRequest<BindingKey, IDressupItemBinding> RequestBindings (AvatarDoll avatarDoll, IEnumerable<string> resourceNames)
		{
			// Select is lazy, so the keys are built only as the cache enumerates them.
			IEnumerable<BindingKey> keys = resourceNames.Select (n => new BindingKey(avatarDoll, n));
			return _bindingCache.RequestBatch(keys, true);
		}

		/// <summary>
		/// Only logs how full both caches are; nothing is evicted here.
		/// </summary>
		private void OnMemoryWarning()
		{
			Logger.LogWarning (LoggerModules.AvatarSystem, string.Format("bindings: {0} of max {1} in cache, {2} retained\nprefabs: {3} of max {4} in cache, {5} retained",
				_bindingCache.Size, bindingCacheSize, _bindingCache.RetainedItemCount, _prefabCache.Size, prefabCacheSize, _prefabCache.RetainedItemCount));
		}

		public override void StartModule ()
		{
			GameApplication.Instance.Events.MemoryWarningReceived += OnMemoryWarning;
		}


		#endregion

		public PlayerAvatar ShowLocalAvatar ()
		{
			// Uses the shared default parameters: the default pose, with no parent and no pose
			// state.
			return ShowLocalAvatar (AvatarShowParameters.Default);
		}



		/// <summary>
		/// Does nothing if the local avatar was never created, because HideAvatar ignores null.
		/// </summary>
		public void HideAvatar ()
		{
			HideAvatar (_localPlayerAvatar);
		}

		/// <summary>
		/// Wraps an avatar cache request, stores its result and shows the avatar once it arrives,
		/// so listeners see a completed request.
		/// </summary>
		class AvatarRequest : ICancellable, IRequest<AvatarData,PlayerAvatar>
		{
			private bool _done = false;
			private ICollection<Action<IRequest<AvatarData,PlayerAvatar>,PlayerAvatar>> _listeners =
				new List<Action<IRequest<AvatarData,PlayerAvatar>,PlayerAvatar>>();
			private IRequest<AvatarData,PlayerAvatar> _cacheRequest;
			private AvatarEngine _avatarEngine;
			private PlayerAvatar _result;
			private AvatarShowParameters _showParams;

			public AvatarRequest (IRequest<AvatarData,PlayerAvatar> cacheRequest, AvatarEngine avatarEngine, AvatarShowParameters showParams)
			{
				_cacheRequest = cacheRequest;
				_avatarEngine = avatarEngine;
				_showParams = showParams;
				_cacheRequest.AddListener (OnResult);
			}

			public void AddListener (Action<IRequest<AvatarData,PlayerAvatar>,PlayerAvatar> listener)
			{
				// A listener added after completion is called at once with the stored result.
				if (_done) {
					listener (this, _result);
				} else {
					_listeners.Add (listener);
				}
			}

			public void RemoveListener (Action<IRequest<AvatarData,PlayerAvatar>,PlayerAvatar> listener)
			{
				if (_listeners.Contains (listener))
					_listeners.Remove (listener);
			}

			public AvatarData Key {
				get {
					return _cacheRequest.Key;
				}
			}

			public void Cancel ()
			{
				if (_cacheRequest != null) {
					_cacheRequest.Cancel ();
				}
			}

			public bool Done {
				get {
					return _done;
				}
			}

			/// <summary>
			/// Marks the request done and stores the result, then notifies listeners before the
			/// avatar is shown. Each listener's exception is logged so the others still run, and
			/// iterating a copy lets listeners remove themselves safely.
			/// </summary>
			void OnResult (IRequest<AvatarData,PlayerAvatar> sender, PlayerAvatar result)
			{
				_done = true;
				_result = result;

				foreach (var listener in _listeners.ToList()) {
					try {
						listener (this, result);
					} catch (Exception e) {
						Logger.LogError (LoggerModules.AvatarSystem, string.Format ("exception in AvatarRequest listener: {0}\n{1}", e.Message, e.StackTrace));
					}
				}

				_avatarEngine.ShowAvatar (_result, _showParams);
				// Unsubscribes only after showing, so this handler runs once for the cache
				// request.
				sender.RemoveListener (OnResult);
			}
		}
	}
}
