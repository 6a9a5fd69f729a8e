/*
 * Persists the avatar's chosen makeup as a list of id and color pairs, and each item keeps a
 * cloned config from the config model. On init, items from the older makeupItems list are migrated
 * into items. Each item's config is then rebuilt from its id, with the saved color written over
 * the config color. SelectMakeUp keeps one item per target, replacing it and dispatching the new
 * and previous item properties. The other members answer color, tag and restriction queries, take
 * and restore a snapshot around a party, and fire the restart fix-up signal once.
 */
using System.Linq;
using System.Collections.Generic;
using System;

namespace TabTale.CityGirl
{
	[System.Serializable]
	public class MakeupItemData
	{
		public string id;
		public string color;

		/// <summary>
		/// Set only through SetConfig or Clone; IsOfCategory, IsOfTarget, the tag checks and the
		/// Hair branch of EqualsConfig dereference it, so it must be set before they run.
		/// </summary>
		MakeupItemConfigData config;

		public MakeupItemData()
		{
			id = String.Empty;
			color = String.Empty;
		}

		public MakeupItemData(MakeupItemConfigData conf)
		{
			id = conf.id;
			color = conf.itemProperty.color;
			SetConfig(conf);
		}
		/// <summary>
		/// Used when migrating saved data: the saved color is written into both the color field and
		/// the stored config copy, so the two agree.
		/// </summary>
		public MakeupItemData(MakeupItemConfigData conf, string oldColor)
		{
			id = conf.id;
			color = oldColor;
			SetConfig(conf);
			config.itemProperty.color = oldColor;
		}

		public void SetConfig(MakeupItemConfigData conf)
		{
			config = (conf != null) ? conf.Clone() as MakeupItemConfigData : null;
		}

		public MakeupItemConfigData GetConfig()
		{
			return config;
		}

		public string ToLogString()
		{
			return "{id=\"" + id + "\" config=" + (config != null ? config.ToLogString() : "null") + "}";
		}

		/// <summary>
		/// Matches on id alone, except when this item targets "Hair", where the colors must also
		/// match. Example: same id with colors "ff0000" and "00ff00" matches for lipstick but not
		/// for hair.
		/// </summary>
		public bool EqualsConfig(MakeupItemConfigData otherConfig)
		{
			if (otherConfig == null)
			{
				return false;
			}
			if (this.id != otherConfig.id)
			{
				return false;
			}
			if (this.config.itemProperty.target == "Hair" && this.color != otherConfig.itemProperty.color)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Equality uses id and color, while GetHashCode uses only id; equal items always share an
		/// id, so hashing stays consistent.
		/// </summary>
		public override bool Equals(object obj)
		{
			MakeupItemData other = obj as MakeupItemData;
			if (other == null)
			{
				return false;
			}
			return other.id == this.id && other.color == this.color;
		}

		public override int GetHashCode()
		{
			return this.id.GetHashCode();
		}

		public MakeupItemData Clone()
		{
			MakeupItemData clone = new MakeupItemData();
			clone.id = this.id;
			clone.color = this.color;
			clone.config = (this.config != null) ? this.config.Clone() as MakeupItemConfigData : null;
			return clone;
		}

		public bool IsOfCategory(string categoryId)
		{
			return this.config.itemProperty.categoryId == categoryId;
		}

		public bool IsOfTarget(string targetId)
		{
			return this.config.itemProperty.target == targetId;
		}

		public bool IsOfTargetLower(string targetId)
		{
			// Case-insensitive variant: "hair" matches a target of "Hair".
			return this.config.itemProperty.target.ToLower() == targetId.ToLower();
		}

		public bool InterfereWithTarget(string target)
		{
			return config.itemProperty.interfereWithTargets.Contains(target);
		}

		public bool ContainsTags(List<string> checkTags)
		{
			return config.itemProperty.ContainsTags(checkTags);
		}

		public bool ContainsTag(string checkTag)
		{
			return config.itemProperty.ContainsTag(checkTag);
		}
	}

	[System.Serializable]
	public class MakeupStateData : IStateData
	{
		/// <summary>
		/// Older storage layout; ValidateInit converts its entries into items and then clears it.
		/// </summary>
		public List<ItemPropertyData> makeupItems = new List<ItemPropertyData>();
		public List<MakeupItemData> items = new List<MakeupItemData>();

		public static string StateName = "makeupState";
		public string GetStateName()
		{
			return StateName;
		}

		public string ToLogString()
		{
			string str = "{ ";
			if (this.items == null)
			{
				str += "no items";
			}
			else
			{
				str += items.Aggregate(string.Empty, (text, next) => text + next.ToLogString() + "\n");
			}
			return str + " }";
		}

		public IStateData Clone()
		{
			MakeupStateData ret = new MakeupStateData();
			// A null makeupItems becomes an empty list in the copy; a null items keeps the copy's
			// default empty list.
			ret.makeupItems = makeupItems != null ? makeupItems.Select(item => item.Clone()).ToList() : new List<ItemPropertyData>();
			if (items != null) ret.items = items.Select(item => item.Clone()).ToList();
			return ret;
		}
	}
	
	public class MakeupStateModel : StateModel<MakeupStateData>
	{
		[Inject]
		public MakeupItemConfigModel configModel { get; set; }
		[Inject]
		public AvatarMakeupSetSignal avatarMakeupSet { get; set; }
		[Inject]
		public SceneLoadedSignal sceneLoadedSignal { get; set; }
		[Inject]
		public AvatarMakeupFixAfterRestartSignal avatarMakeupFixAfterRestartSignal { get; set; }

		List<MakeupItemData> _makeupBeforeParty = new List<MakeupItemData>();

		public MakeupStateModel() : base()
		{}

		protected override bool ValidateInit()
		{
			// Update old state struct
			if (_data.items == null) _data.items = new List<MakeupItemData>();
			// Migrates only when items is empty and old entries exist. Entries with no matching
			// config are dropped, and the old list is then cleared and saved.
			if (_data.items.Count() == 0 && _data.makeupItems.Count() > 0)
			{
				foreach (ItemPropertyData item in _data.makeupItems)
				{
					var conf = configModel.GetConfigByItemProperty(item);
					if (conf != null) _data.items.Add(new MakeupItemData(conf, item.color));
				}
				_data.makeupItems.Clear();
				this.Save();
			}
			// every item has config, remake it from id
			foreach (var item in _data.items)
			{
				// Set config to item
				MakeupItemConfigData conf = configModel.GetConfig(item.id, true);
				// With an empty saved color, the config's default color is kept.
				if (!item.color.IsNullOrEmpty())
				{
					conf.itemProperty.color = item.color;
				}
				item.SetConfig(conf);
			}

			// Registers the restart fix-up so that it runs on the next scene load that is not Init
			// or LoadingScene.
			sceneLoadedSignal.AddListener(FixMakeupAfterRestart);
			return true;
		}

		public bool SelectMakeUp(MakeupItemConfigData newConfig, bool save = true)
		{
			// Expects at most one current item for the target; with none, a new item is added.
			MakeupItemData currConfig = _data.items.FirstOrDefault(item=> item.IsOfTarget(newConfig.itemProperty.target));


			ItemPropertyData currProperty;
			// The previous property is cloned before the item is overwritten, so listeners can
			// compare old with new; it is null when the target had no item.
			ItemPropertyData oldItemProperty = (currConfig != null) ? currConfig.GetConfig().itemProperty.Clone() : null;
			if (currConfig == null)
			{
				currConfig = new MakeupItemData();
				_data.items.Add(currConfig);
			}

			currConfig.id = newConfig.id;
			currConfig.color = newConfig.itemProperty.color;
			// Takes the config from the model by id, not from newConfig; the color from newConfig
			// is applied to it just below.
			currConfig.SetConfig(configModel.GetConfig(newConfig.id, true));

			// Update new Property
			currProperty = currConfig.GetConfig().itemProperty;
			currProperty.color = currConfig.color;
			ItemPropertyData currItemProperty = currProperty.Clone();

			// Listeners get a clone, so changing it does not alter the stored item.
			avatarMakeupSet.Dispatch(currItemProperty, oldItemProperty);

			// With save false the method returns true without persisting, as
			// RestoreMakeupOnEndParty uses it.
			return !save || this.Save();
		}

		public void Clear()
		{
			this._data.items.Clear();
			// Dispatches null for both properties to signal that everything was removed; nothing
			// is saved here.
			this.avatarMakeupSet.Dispatch(null, null);
		}

		public bool HasItem(MakeupItemConfigData makeupItem)
		{
			var makeUp = this._data.items.Where(item => item.EqualsConfig(makeupItem));
			return (makeUp.Count() > 0);
		}

		public string GetSelectedColor(string categoryId)
		{
			if (!CategoryConfigData.IsMakeupCategory(categoryId))
			{
				Logger.LogError(_loggerModule, "GetSelectedColor called with illegal categoryId=" + (categoryId) + ". Returning \"000000\"");
				// "000000" is returned both for a non-makeup category and when no item of the
				// category is selected.
				return "000000";
			}
			MakeupItemData makeUp = _data.items.FirstOrDefault(item => item.IsOfCategory(categoryId));

			if (makeUp == null)
			{
				return "000000";
			}
			return makeUp.color;
		}

		public bool HasItemWithTag(string category, string tag)
		{
			// Only the tag is lowercased before the check; the category must match exactly.
			return _data.items.FirstOrDefault(item => item.IsOfCategory(category) && item.ContainsTag(tag.ToLower())) != null;
		}

		protected override void OnRestartSync()
		{
				sceneLoadedSignal.AddListener(FixMakeupAfterRestart);	
		}

		public void FixMakeupAfterRestart(string scene)
		{
			// Init and LoadingScene are skipped; the listener is removed after the first other
			// scene, so the fix-up fires once per registration.
			if (scene == "Init" || scene == "LoadingScene")
			{
				return;
			}
			avatarMakeupFixAfterRestartSignal.Dispatch();
			sceneLoadedSignal.RemoveListener(FixMakeupAfterRestart);
		}
		
		public bool CanPlayerMatchItemRestrictions(List<ItemRestrictionData> restrictions)
		{
			if (restrictions == null || restrictions.Count == 0) return true;
			foreach (ItemRestrictionData res in restrictions)
			{
				// Outfit restrictions are skipped here and count as met.
				if (res.type == "Outfit" || res.type == "Specific Outfit") continue;
				if (!CanPlayerMatchItemRestriction(res)) return false;
			}
			return true;
		}
		
		public bool CanPlayerMatchItemRestriction(ItemRestrictionData restriction)
		{
			if (restriction == null) return true;
			if (restriction.type == "Outfit" || restriction.type == "Specific Outfit") return true;
			
			// Filters narrow one shared set, so a single item must pass every given condition.
			// Example: target "Lips" with stylePoints 5 needs a Lips item with ratePoints of at
			// least 5.
			IEnumerable<MakeupItemData> items = _data.items.Select(item => item);
			if (!restriction.target.IsNullOrEmpty())
			{
				items = items.Where(item => item.IsOfTarget(restriction.target));
				if (items.Count() == 0) return false;
			}
			if (restriction.stylePoints > 0)
			{
				items = items.Where(item => item.GetConfig().ratePoints >= restriction.stylePoints);
				if (items.Count() == 0) return false;
			}
			if (!restriction.tags.IsNullOrEmpty())
			{
				// Tags are split on commas without trimming, so "a, b" gives "a" and " b".
				List<string> tags = restriction.tags.Split(',').ToList();
				items = items.Where(item => item.ContainsTags(tags));
				if (items.Count() == 0) return false;
			}
			return true;
		}

		public void RememberMakeupOnEnterParty()
		{
			// Clones keep the snapshot fixed while the party changes the live items.
			_makeupBeforeParty = _data.items.Select(item => item.Clone()).ToList();
		}

		public void RestoreMakeupOnEndParty()
		{
			if (_makeupBeforeParty == null) return;
			foreach (MakeupItemData item in _makeupBeforeParty)
			{
				// Each snapshotted config carries its saved color and is reselected without
				// saving. Targets first filled during the party keep their items. The list is then
				// cleared, so a second restore does nothing.
				SelectMakeUp(item.GetConfig(), false);
			}
			_makeupBeforeParty.Clear();
		}

	}
}
