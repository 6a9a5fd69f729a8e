/*
 * Scene-load step that precaches a shop's items. It lists the shop's outfit items from the item
 * model by shopName, lazily from Start, Requirements or Load, whichever runs first. When
 * buildLibrary is set, Requirements yields one Sprite asset identity per item thumbnail for the
 * scene loader. Load reports fixed progress steps while it waits on a task wrapping the avatar
 * engine's prefab cacher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TabTale.AssetManagement;
using TabTale.CityGirl;
using TabTale.SceneManager;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	public class ShopCacheAction : GameView, IAssetRequirements, ISceneLoadAction {

		public bool buildLibrary;
		public string shopName;
		/// <summary>
		/// Passed to Take: 0 or below caches nothing, and a value above the item count caches every
		/// item.
		/// </summary>
		public int cacheSize;

		private float _progress;

		private IEnumerable<OutfitItemConfigData> _storeItems;
		
		public IEnumerable<AssetIdentity> Requirements
		{
			get
			{
				return GetAssetRequirements();
			}
		}

		/// <summary>
		/// An iterator, so the list lookup runs only when Requirements is enumerated.
		/// </summary>
		private IEnumerable<AssetIdentity> GetAssetRequirements()
		{
			if (!buildLibrary)
			{
				yield break;
			}
			
			if (_storeItems == null)
			{
				InitLists();
			}

			foreach (var ad in _storeItems.Select(i => new AssetIdentity<Sprite>(i.itemProperty.GetAssetThumb())).Cast<AssetIdentity>()) 
			{
				yield return ad;	
			}
		}
		
		[Inject]
		public IAssetManager assetManager { get; set; }

		[Inject]
		public IAvatarEngine avatarEngine { get; set; }

		[Inject]
		public OutfitItemConfigModel itemModel { get; set; }

		public Func<IEnumerator> Action { get { return Load; } }

		public float Progress { get { return _progress; } }
		
		public string Name { get { return name; } }

		private IEnumerator Load()
		{
			if (itemModel == null)
			{
				yield break;
			}

			if (_storeItems == null)
			{
				InitLists();
			}

			// Progress is a fixed step, not measured work: 0.3, then 0.6, then 1 once caching
			// finishes.
			_progress = 0.3f;

			var dressupItemsPaths = _storeItems.Select(i => i.itemProperty.asset);

			_progress = 0.6f;

			// Only the first cacheSize asset paths, in the model's order, are handed to the
			// cacher.
			var itemsCacher = avatarEngine.GetPrefabsCacher(dressupItemsPaths.Take(cacheSize));
			var shopItemsCacher = GameApplication.Instance.TaskFactory.FromEnumerableAction(itemsCacher, "itemsCacher");

			yield return GameApplication.Instance.CoroutineFactory.StartWait(shopItemsCacher);

			_progress = 1;
		}

		private void InitLists()
		{
			_storeItems = itemModel.GetItemsOfShop(shopName);	
		}

		protected override void Start()
		{
			base.Start();
			if (_storeItems == null)
			{
				InitLists();
			}
		}
	}
}
