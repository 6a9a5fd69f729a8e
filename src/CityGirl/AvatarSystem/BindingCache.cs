using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	/// <summary>
	/// Cache of item bindings per doll and item resource. A miss loads the item prefab through the
	/// prefab cache, instantiates the item and binds it to the doll; an evicted binding's item is
	/// destroyed.
	/// </summary>
	public class BindingCache : MapValueCache<BindingKey, IDressupItemBinding>
	{
		public BindingCache(PrefabCache prefabCache, AvatarEngine avatarEngine, int maxSize, int numChannels)
			: base(GameApplication.Instance.CoroutineFactory,
				(key, handler) => LoadBinding(prefabCache, avatarEngine, key, handler),
				avatarEngine.DestroyBinding,
				maxSize,
				numChannels)
		{
		}

		/// <summary>
		/// Hands null on when the prefab can't be loaded or holds no DressupItem.
		/// </summary>
		private static IEnumerator LoadBinding(PrefabCache prefabCache, AvatarEngine avatarEngine, BindingKey key, Action<IDressupItemBinding> handler)
		{
			GameObject prefab = null;
			bool done = false;
			Action<IRequest<string, GameObject>, GameObject> listener = (r, p) =>
			{
				prefab = p;
				done = true;
			};
			var request = prefabCache.Request(key.ResourceName, false);
			request.AddListener(listener);
			while (!done)
			{
				yield return null;
			}
			request.RemoveListener(listener);

			if (prefab == null || key.Doll == null)
			{
				Logger.LogWarning(LoggerModules.AvatarSystem, string.Format("no binding for {0}", key));
				handler(null);
				yield break;
			}

			var item = avatarEngine.CreateItem(prefab);
			handler(item == null ? null : avatarEngine.BindItem(key.Doll, item));
		}
	}

	/// <summary>
	/// Cache of built player avatars. Avatar data with the same player, outfit and makeup (see
	/// AvatarData.CompareTo) share one avatar. A miss builds the avatar from the engine's player
	/// prefab and serves it once it is dressed; an evicted avatar gives its items back to the
	/// binding cache and is destroyed.
	/// </summary>
	public class AvatarsCache : ValueCache<AvatarData, PlayerAvatar>
	{
		public AvatarsCache(AvatarEngine avatarEngine, int maxSize, int numChannels)
			: base(GameApplication.Instance.CoroutineFactory,
				(data, handler) => LoadAvatar(avatarEngine, data, handler),
				avatar => UnloadAvatar(avatarEngine, avatar),
				maxSize,
				numChannels)
		{
			_data = new SortedDictionary<AvatarData, CacheEntry>();
		}

		protected override IDictionary<AvatarData, PlayerAvatar> CreateBatchContainer()
		{
			return new SortedDictionary<AvatarData, PlayerAvatar>();
		}

		private static IEnumerator LoadAvatar(AvatarEngine avatarEngine, AvatarData avatarData, Action<PlayerAvatar> handler)
		{
			if (avatarEngine.playerPrefab == null)
			{
				Logger.LogError(LoggerModules.AvatarSystem, "playerPrefab is null - unable to create avatars!");
				handler(null);
				yield break;
			}
			var player = GameObject.Instantiate(avatarEngine.playerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			GameObject.DontDestroyOnLoad(player);
			player.transform.SetParent(avatarEngine.ItemContainer.transform, false);
			player.name = "player_" + avatarData.PlayerId;

			var playerAvatar = player.GetComponent<PlayerAvatar>();
			if (playerAvatar == null)
			{
				Logger.LogError(LoggerModules.AvatarSystem, "player prefab has no PlayerAvatar script!");
				GameObject.DestroyObject(player);
				handler(null);
				yield break;
			}

			int pending = 2;
			Action dressed = () => --pending;
			playerAvatar.SetOutfitToDoll(avatarData.Outfit.items, dressed);
			playerAvatar.SetCustomizationToDoll(avatarData.Customization.items, dressed);
			while (pending > 0)
			{
				yield return null;
			}
			handler(playerAvatar);
		}

		private static void UnloadAvatar(AvatarEngine avatarEngine, PlayerAvatar playerAvatar)
		{
			if (playerAvatar == null)
			{
				Logger.LogError(LoggerModules.AvatarSystem, "attempt to unload a null player avatar!");
				return;
			}
			foreach (var binding in playerAvatar.AttachedItems)
			{
				if (binding != null)
					avatarEngine.ReleaseBinding(binding);
			}
			GameObject.DestroyObject(playerAvatar.gameObject);
		}
	}
}
