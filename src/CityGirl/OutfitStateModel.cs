/*
 * Tracks which outfit items the avatar wears, a saved snapshot of the last committed outfit, the
 * player's default items and a built-in robe, and reports visible changes through
 * avatarOutfitReplaceSignal. Most mutators reset the shared _replaceOutfitData, let the private
 * helpers edit _data.items and record removals and additions there, then dispatch it once, so
 * those helpers only make sense between a reset and a dispatch. Preview and party methods change
 * _data without saving and clear IsCurrentOutfit, while BackToCurrent restores the snapshot and
 * SaveCurrentOutfit commits _data into it. ValidateInit prepares the lists, robe and configs
 * before anything else relies on them. Slot rules keep a Body item from being worn together with
 * Legs or Torso items.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TabTale.SceneManager;

namespace TabTale.CityGirl
{
	public class OutfitStateModel : StateModel<OutfitStateData> 
	{
		// Consts
		private const string RobeTarget = "Body";
		private const string RobeCategoryId = "Body";
		/// <summary>
		/// Asset used for the robe item, which has no entry of its own and is built locally in
		/// CreateNewDayOutfitStateData.
		/// </summary>
		private const string RobeAssetPath = "OutfitItems/Body/Towel/Towel";
		
		// Private
		private bool _isWearingRobe;
		private OutfitItemConfigData _robeConfig;
		private OutfitItemData _robeData;
		/// <summary>
		/// Snapshot of the committed outfit; BackToCurrent, GetCurrentState and the robe and
		/// new-day handling read or overwrite it.
		/// </summary>
		private OutfitStateData _currentOutfit = new OutfitStateData();
		/// <summary>
		/// Holds the single robe item; SetRobe copies clones from here, so it is empty until
		/// CreateNewDayOutfitStateData has run.
		/// </summary>
		private List<OutfitItemData> _robItems = new List<OutfitItemData>();
		/// <summary>
		/// False while a preview or party outfit is on screen, meaning _data differs from
		/// _currentOutfit.
		/// </summary>
		private bool _isCurrentOutfit = true;
		/// <summary>
		/// Reused by nearly every mutator; each call resets it instead of creating a new one.
		/// </summary>
		private ReplaceOutfitData _replaceOutfitData = new ReplaceOutfitData();
		
		// Properties
		[Inject] public ServerTimeService serverTime { get; set; }
		[Inject] public TutorialStateModel tutorialStateModel { get; set; }
		[Inject] public OutfitItemConfigModel configModel { get; set; }		
		[Inject] public AvatarOutfitReplaceSignal avatarOutfitReplaceSignal { get; set; }		
		[Inject] public SceneLoadedSignal sceneLoadedSignal {get; set;}
		[Inject] public GeneralParameterConfigModel generalParameterConfigModel {get; set;}
		[Inject] public ISceneManager ISceneManager {get; set;}
        [Inject] public MissionStateModel missionStateModel { get; set; }
		[Inject] public TextConfigModel TextConfigModel { get; set; }
		[Inject] public EventFeatureStateModel eventFeatureStateModel { get; set; }
		[Inject] public SelectionPoolConfigModel SelectionPoolConfigModel { get; set; }
		[Inject] public OutfitPackConfigModel OutfitPackConfigModel { get; set; }
		[Inject] public NpcConfigModel NpcConfigModel { get; set; }
		[Inject] public CategoryConfigModel CategoryConfigModel { get; set; }
		[Inject] public ResourceSaleConfigModel ResourceSaleConfigModel { get; set; }
		[Inject] public PlayerStateModel playerStateModel { get ; set ; }	
		[Inject] public ItemExpiredResultSignal itemExpiredResultSignal { get; set; }
		
		public bool IsCurrentOutfit { 
			get { return _isCurrentOutfit; }
			set { _isCurrentOutfit = value; }
		}

		/// <summary>
		/// Builds the robe config and item with id "0", the id that ValidateInit later recognises
		/// in saved data. Clearing _robItems first keeps it at exactly one item if this runs again.
		/// </summary>
		private void CreateNewDayOutfitStateData()
		{
			_robeConfig = new OutfitItemConfigData();
			_robeConfig.itemProperty = new ItemPropertyData();
			_robeConfig.itemProperty.target = RobeTarget;
			_robeConfig.itemProperty.categoryId = RobeCategoryId;
			_robeConfig.itemProperty.asset = RobeAssetPath;
			_robeConfig.itemProperty.color = string.Empty;
			_robeConfig.itemProperty.interfereWithTargets = string.Empty;
			
			_robeData = new OutfitItemData();
			_robeData.id = "0";
			_robeData.SetConfig(_robeConfig);
			_robItems.Clear();
			_robItems.Add(_robeData);
		}

		/// <summary>
		/// Replaces any null list with an empty one so later Count, Select and foreach calls on
		/// loaded data cannot hit null.
		/// </summary>
		private void InitDataLists()
		{
			if (_data == null)
			{
				_data = new OutfitStateData();
			}
			
			if (_data.outfitItems == null)
			{
				_data.outfitItems = new List<OutfitStateItemData>();
			}
			
			if (_data.defaultOutfitItems == null)
			{
				_data.defaultOutfitItems = new List<OutfitStateItemData>();
			}
			
			if (_data.items == null)
			{
				_data.items = new List<OutfitItemData>();
			}
			
			if (_data.defaultItems == null)
			{
				_data.defaultItems = new List<OutfitItemData>();
			}
			
			if (_data.visitItems == null)
			{
				_data.visitItems = new List<OutfitItemData>();
			}
		}

		/// <summary>
		/// Puts on the robe when the game opens in Home on a new day outside a tutorial, or
		/// whenever nothing is worn. An active tutorial then overrides the robe: worn and snapshot
		/// items both revert to clones of the defaults and are saved. Returns whether the robe
		/// stays on.
		/// </summary>
		public bool HandleNewDayOutfit()
		{

			if (SceneManager.SceneManager.GetOpeningScene() == "Home" && NewDayUtil.IsNewDay() && !tutorialStateModel.IsTutorialActiveInCurrentScene)
			{
				SetRobe();
			}
			else if(_data.items.Count == 0)
			{
				Logger.LogError("Avatar started without clothing!");
				SetRobe();
			}
			
			// Can undo a robe set just above, e.g. an empty outfit during a tutorial ends up in
			// the default items, not the robe.
			if (tutorialStateModel.IsTutorialActiveInCurrentScene && _isWearingRobe)
			{
				_isWearingRobe = false;
				
				_data.items = _data.defaultItems.Select(item => item.Clone()).ToList();
				_currentOutfit.items = _currentOutfit.defaultItems.Select(item => item.Clone()).ToList();
				Save();
			}
			
			return _isWearingRobe;
		}

		/// <summary>
		/// Order matters: lists must exist before migration, the robe config before configs are
		/// attached, and configs before the snapshot is cloned. The load dispatch is skipped when
		/// the robe is on because SetRobe already dispatched it.
		/// </summary>
		protected override bool ValidateInit()
		{
			InitDataLists();
			CreateNewDayOutfitStateData();			
			
			FixOldDataItems();

			foreach(var item in _data.defaultItems)
			{
				item.SetConfig(configModel.GetConfig(item.id, false));
			}
			foreach(var item in _data.items)
			{
				// Saved robe items carry id "0" and take the locally built robe config rather than
				// a config-model lookup.
				if (item.id == "0")
				{
					item.SetConfig(_robeConfig);	
				}
				else
				{
					item.SetConfig(configModel.GetConfig(item.id, false));				
				}
			}
			// Snapshot is taken before new-day handling; HandleNewDayOutfit updates
			// _currentOutfit.items itself when it swaps in the robe or defaults.
			_currentOutfit = _data.Clone() as OutfitStateData;
			
			HandleNewDayOutfit();
			
			if(!_isWearingRobe)
			{
				_replaceOutfitData.resetData(string.Empty);
				_replaceOutfitData.FillAddList(_data.items);
				avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
			}

			// Listeners are added here, so each ValidateInit call adds them once more.
			sceneLoadedSignal.AddListener(VerifyProperOutfitOnSceneEnter);
			itemExpiredResultSignal.AddListener(OnItemExpired);
			
			return true;
		}

		/// <summary>
		/// Converts lists stored in the older OutfitStateItemData form into OutfitItemData, only
		/// when the new list is empty and the old one has entries, then clears the old list and
		/// saves, each list separately.
		/// </summary>
		private void FixOldDataItems()
		{
			if (_data.items.Count() == 0 && _data.outfitItems.Count() > 0)
			{
				_data.items = _data.outfitItems.Select(item => new OutfitItemData(item)).ToList();
				_data.outfitItems.Clear();
				Save();
			}

			if (_data.defaultItems.Count() == 0 && _data.defaultOutfitItems.Count() > 0)
			{
				_data.defaultItems = _data.defaultOutfitItems.Select(item => new OutfitItemData(item)).ToList();
				_data.defaultOutfitItems.Clear();
				Save();
			}
		}

	    /// <summary>
	    /// Only an Expired result acts; if the expired id is among the worn items, the whole outfit
	    /// is replaced by the robe, which saves and dispatches.
	    /// </summary>
	    private void OnItemExpired(string expiredItemId, ExpiryResult result)
	    {
	        if (result == ExpiryResult.Expired)
	        {
                bool IsWearing = _data.items.Any(c => c.id == expiredItemId);
	            if (IsWearing)
	            {
	                Debug.LogWarning("wearing expired item, will set robe");
	                SetRobe();
	            }
	        }
	    }

		/// <summary>
		/// Iterates a ToList copy because RemoveOutfitItem removes from _data.items during the
		/// loop. Each borrowed item causes its own dispatch and, outside party mode, its own save;
		/// nothing is removed while the robe is on.
		/// </summary>
		public void RemoveBorrowedItems(bool forParty, bool completeDefaults = false)
		{
			List<string> borrowedItems = inventoryStateModel.GetUnownedItemIds();
			_data.items.ToList().ForEach(item => {
				if (borrowedItems.Contains(item.id))
				{
					this.RemoveOutfitItem(item.id, forParty, completeDefaults);
				}});
		}

		/// <summary>
		/// Removes the first worn item in the given slot and records it for dispatch; it neither
		/// saves nor dispatches. Returns false for a non-outfit target or an empty slot.
		/// </summary>
		private bool RemoveOutfitItemByTarget(string target)
		{
			if(!CategoryConfigData.IsOutfitTarget(target))
			{
				Logger.LogError(_loggerModule, "RemoveOutfitItemByTarget2: called with target=" + target + ". Call ignored");
				return false;
			}

			OutfitItemData itemData = _data.items.FirstOrDefault(item => item.IsOfTarget(target));
			if(itemData == null)
			{
				return false;
			}
			_data.items.Remove(itemData);
			_replaceOutfitData.RemoveItem(itemData);
			return true;
		}
		
		/// <summary>
		/// Skips Home, scenes whose names start with "_" and LoadingScene. Elsewhere it fills a
		/// missing Feet slot and, when no Body item is worn, missing Torso and Legs slots from
		/// defaults. Example: Torso and Feet worn gives an added default Legs item, then a commit
		/// and dispatch.
		/// </summary>
		public void VerifyProperOutfitOnSceneEnter(string scene)
		{
			if (scene == "Home" || scene.StartsWith("_") || scene == "LoadingScene")
			{
                return;
			}
			bool outfitChanged = false;

			_replaceOutfitData.resetData(string.Empty);

			OutfitItemData itemData = _data.items.FirstOrDefault(item => item.IsOfTarget("Feet"));
			if (itemData == null)
			{
				this.SetDefaultItemForTarget("Feet", true);
				outfitChanged = true;
			}

			itemData = _data.items.FirstOrDefault(item => item.IsOfTarget("Body"));
			if (itemData == null)
			{
				if(_data.items.FirstOrDefault(item => item.IsOfTarget("Torso")) == null)
				{
					this.SetDefaultItemForTarget("Torso", true);
					outfitChanged = true;
				}
				if(_data.items.FirstOrDefault(item => item.IsOfTarget("Legs")) == null)
				{
					this.SetDefaultItemForTarget("Legs", true);
					outfitChanged = true;
				}
			}

			if(outfitChanged)
			{
				this.SaveCurrentOutfit();
				avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
			}

			return;
		}
		
		/// <summary>
		/// Resolves the id's config and checks whether that exact id occupies the config's target
		/// slot; unknown ids count as not worn.
		/// </summary>
		public bool IsWearingItem(string id)
		{
			OutfitItemConfigData itemConfig = configModel.GetConfig(id);
			if(itemConfig == null)
			{
				return false;
			}
			
			return IsWearingItem(itemConfig);
		}

		[Inject] public InventoryStateModel inventoryStateModel { get; set; }

		/// <summary>
		/// An item counts as borrowed when its id is among the inventory's unowned item ids.
		/// </summary>
		public bool IsWearingBorrowedItem()
		{
			var borrowedIds = inventoryStateModel.GetUnownedItemIds();
			return _data.items.Any(item => borrowedIds.Contains(item.id));
		}

		/// <summary>
		/// Looks only at the first worn item in the config's target slot.
		/// </summary>
		private bool IsWearingItem(OutfitItemConfigData itemConfig)
		{
			OutfitItemData itemData = _data.items.FirstOrDefault(item => item.IsOfTarget(itemConfig.itemProperty.target));
			if(itemData != null && itemData.id == itemConfig.id)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same slot and same id returns false with nothing recorded. A different id in that slot
		/// is swapped and returns early, skipping the cross-slot rules. A new slot applies them:
		/// Legs or Torso drops Body and, with completeDefault, fills the other half from defaults;
		/// Body drops Legs and Torso. Example: wearing a dress, adding jeans with completeDefault
		/// gives jeans plus the default Torso item.
		/// </summary>
		private bool AddOutfitItem(OutfitItemConfigData itemConfig, bool completeDefault = false)
		{
			OutfitItemData itemData = _data.items.FirstOrDefault(item => item.IsOfTarget(itemConfig.itemProperty.target));

			if(itemData != null)
			{
				if(itemData.id == itemConfig.id)
				{
					return false;
				}
				_data.items.Remove(itemData);
				_replaceOutfitData.RemoveItem(itemData);
				itemData = new OutfitItemData(itemConfig);
				_data.items.Add(itemData);
				_replaceOutfitData.AddItem(itemData);
				return true;
			}

			itemData = new OutfitItemData(itemConfig);
			_data.items.Add(itemData);
			_replaceOutfitData.AddItem(itemData);

			if(itemConfig.IsOfTarget("Legs"))
			{
				this.RemoveOutfitItemByTarget("Body");
				if(completeDefault)
				{
					this.SetDefaultItemForTarget("Torso", true);
				}
			}
			else if(itemConfig.IsOfTarget("Torso"))
			{
				this.RemoveOutfitItemByTarget("Body");
				if(completeDefault)
				{
					this.SetDefaultItemForTarget("Legs", true);
				}
			}
			else if(itemConfig.IsOfTarget("Body"))
			{
				this.RemoveOutfitItemByTarget("Legs");
				this.RemoveOutfitItemByTarget("Torso");
			}
			
			return true;
		}

		/// <summary>
		/// With includeCurrentOutfit, an occupied slot is left alone and false returned; without it
		/// the default is added regardless, so callers clear the slot first.
		/// </summary>
		private bool SetDefaultItemForTarget(string target, bool includeCurrentOutfit = true)
		{
			OutfitItemData itemData = null;
			if(includeCurrentOutfit)
			{
				itemData = _data.items.FirstOrDefault(item => item.IsOfTarget(target));
				if(itemData != null)
				{
					return false;
				}
			}
			
			itemData = _data.defaultItems.FirstOrDefault(item => item.IsOfTarget(target));
			
			if(itemData == null)
			{
				// default item is not in the defaultItems list, probably default item was changed by sysadmin after player started playing.
				string playerId = PlayerId.Get();
				// Fallback when no saved default matches: the first valid inventory item the
				// current player owns for that target is used.
				InventoryItemData inventoryItemData = inventoryStateModel.ValidItems.FirstOrDefault(item => item.owner == playerId && item.GetConfig().itemProperty.target == target);
				if(inventoryItemData == null)
				{
					return false; //Should not happen
				}
 
				//set default item from defaults as if selected
				itemData = new OutfitItemData(inventoryItemData.GetConfig());
			}

			// Adds a clone so later edits to the worn item never reach defaultItems.
			itemData = itemData.Clone();
			_data.items.Add(itemData);
			_replaceOutfitData.AddItem(itemData);
			return true;
		}
		
		/// <summary>
		/// Swaps in clones of the party items without saving; _currentOutfit still holds the
		/// everyday outfit for BackToCurrent.
		/// </summary>
		public void SetOutfitOnEnterParty(List<OutfitItemData> partyItems)
		{
			_isCurrentOutfit = false;
			_replaceOutfitData.FillRemoveList(_data.items);
			_data.items = partyItems.Select(item => item.Clone()).ToList();
			_replaceOutfitData.FillAddList(_data.items);
			avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
		}
		
		/// <summary>
		/// Leaves _data unchanged and sends the worn items as both removed and added, with no
		/// animation target, so the avatar redraws the same outfit.
		/// </summary>
		public void StartPartyOutfitSelection()
		{
			_isCurrentOutfit = false;
			_replaceOutfitData.animationTarget = string.Empty;
			_replaceOutfitData.FillRemoveList(_data.items);
			_replaceOutfitData.FillAddList(_data.items);
			avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
		}
		
		/// <summary>
		/// Adds with default completion and drops the robe flag but never saves. Returns true for
		/// any known id, even when the item was already worn.
		/// </summary>
		public bool SelectItemForParty(string id)
		{
			OutfitItemConfigData itemConfig = configModel.GetConfig(id);
			if(itemConfig == null)
			{
				Logger.LogError(_loggerModule, "SelectClosetItemForParty: Called with illegal id=" + id + ". Call ignored.");
				return false;
			}
			
			_replaceOutfitData.resetData(string.Empty);
			
			if(AddOutfitItem(itemConfig, true))
			{
				if(_isWearingRobe)
				{
					_isWearingRobe = false;
				}
				
				avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
			}
			
			return true;
		}
		
		/// <summary>
		/// showReaction passes the item's slot as the animation target. Selecting while robed
		/// clears every worn item and the robe flag and calls NewDayUtil.SetCurrentDay. A change is
		/// committed through SaveCurrentOutfit, whose result is returned; an item already worn
		/// returns true without saving.
		/// </summary>
		public bool SelectOutfitItem(string id, bool completeDefault = false, bool showReaction = false)
		{
			OutfitItemConfigData itemConfig = configModel.GetConfig(id);
			if(itemConfig == null)
			{
				Logger.LogError(_loggerModule, "SelectClosetItem: Called with illegal id=" + id + ". Call ignored.");
				return false;
			}
			
			string animationTarget = showReaction ? itemConfig.itemProperty.target : string.Empty;
			_replaceOutfitData.resetData(animationTarget);
			
			if(_isWearingRobe)
			{
				foreach (var robItem in _robItems)
				{
					_replaceOutfitData.RemoveItem(robItem);
				}
				
				_data.items.Clear();
				_isWearingRobe = false;
				NewDayUtil.SetCurrentDay();
			}
			
			if(AddOutfitItem(itemConfig, completeDefault))
			{
				var result = SaveCurrentOutfit();
				avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
				return result;
			}
			return true;
		}
		
		/// <summary>
		/// Removes whatever item occupies the id's target slot, not necessarily that id. Refused
		/// while the robe is on. Outside party mode it commits the snapshot and saves again,
		/// returning that result; in party mode it returns true without saving.
		/// </summary>
		public bool RemoveOutfitItem(string id, bool selectPartyOutfitMode, bool completeDefaults = false)
		{
			if(_isWearingRobe)
			{
				Logger.LogError(_loggerModule, "UnselectClosetItem: Called with id=" + id + " while robe is on. Call ignored.");
				return false;
			}
			
			OutfitItemConfigData itemConfig = configModel.GetConfig(id);
			if(itemConfig == null)
			{
				Logger.LogError(_loggerModule, "UnselectClosetItem: Called with illegal id=" + id + ". Call ignored.");
				return false;
			}
			
			_replaceOutfitData.resetData(string.Empty);
			
			if(RemoveOutfitItemByTarget(itemConfig.itemProperty.target))
			{
				if(completeDefaults)
				{
					this.SetDefaultItemForTarget(itemConfig.itemProperty.target, false);
				}
				if(!selectPartyOutfitMode)
				{
					this.SaveCurrentOutfit();
				}
				avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
				
				return !selectPartyOutfitMode ? Save() : true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Only for Bracelet items: a Body item that interferes with bracelets is replaced by
		/// default Legs and Torso; otherwise an interfering Torso item is swapped for the default
		/// Torso. Body and Torso are looked up by category, which yields null while the robe is on.
		/// </summary>
		private void CompleteDefaultItems(OutfitItemConfigData config)
		{
			if(config.IsOfTarget("Bracelet"))
			{
				OutfitItemData bodyItem = GetItemOfCategory("Body");
				OutfitItemData torsoItem = GetItemOfCategory("Torso");
				if(bodyItem != null)
				{
					if(bodyItem.InterfereWithTarget("Bracelet"))
					{
						this.RemoveOutfitItemByTarget("Body");
						this.SetDefaultItemForTarget("Legs");
						this.SetDefaultItemForTarget("Torso");
					}
				}
				else if(torsoItem != null)
				{
					if(torsoItem.InterfereWithTarget("Bracelet"))
					{
						this.RemoveOutfitItemByTarget("Torso");
						this.SetDefaultItemForTarget("Torso");
					}
				}
			}
		}
		
		/// <summary>
		/// Shows one item on the avatar with default completion and bracelet conflicts resolved,
		/// marks the outfit as not current and does not save; BackToCurrent undoes it.
		/// </summary>
		public bool PreviewItem(string id)
		{
			OutfitItemConfigData itemConfig = configModel.GetConfig(id);
			if(itemConfig == null)
			{
				Logger.LogError(_loggerModule, "PreviewItem: Called with illegal id=" + id + ". Call ignored.");
				return false;
			}
			
			_replaceOutfitData.resetData(itemConfig.itemProperty.target);
			AddOutfitItem(itemConfig, true);
			
			this.CompleteDefaultItems(itemConfig);
			
			_isCurrentOutfit = false;
			
			avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
			
			return true;
		}

		/// <summary>
		/// Every id is checked before any change, so one unknown id leaves the outfit untouched.
		/// </summary>
		public bool PreviewItems(List<string> ids)
		{
			foreach(var id in ids)
			{
				OutfitItemConfigData itemConfig = configModel.GetConfig(id);
				if(itemConfig == null)
				{
					Logger.LogError(_loggerModule, "PreviewItems: Called with illegal id=" + id + ". Call ignored.");
					return false;
				}
			}

			_isCurrentOutfit = false;
			_replaceOutfitData.resetData(string.Empty);
			_replaceOutfitData.FillRemoveList(_data.items);
			// RobeTarget is "Body", used here as the animation target for taking everything off.
			_replaceOutfitData.animationTarget = RobeTarget;	// All items are taken off of the player. 
			
			_data.items.Clear();
			
			// Added in list order through the slot rules, so order matters: ["jeans", "dress"]
			// ends with only the dress, since Body drops Legs.
			foreach(var id in ids)
			{
				OutfitItemConfigData itemConfig = configModel.GetConfig(id);
				AddOutfitItem(itemConfig);
			}

			avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
			
			return true;
		}
		
		
		
		/// <summary>
		/// No-op while already current. Otherwise removes the worn items, restores a clone of the
		/// snapshot and dispatches.
		/// </summary>
		public bool BackToCurrent()
		{
			if(_isCurrentOutfit)
			{
				return true;
			}
			
			_replaceOutfitData.resetData(string.Empty);
			_replaceOutfitData.FillRemoveList(_data.items);
			
			_isCurrentOutfit = true;
			// Replaces the whole state object with the snapshot copy, not just its worn items.
			_data = _currentOutfit.Clone() as OutfitStateData;
			_replaceOutfitData.FillAddList(_data.items);
			_replaceOutfitData.CleanDuplicateItems();
			
			avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
			return true;
		}
		
		/// <summary>
		/// Wears clones of the default items, drops the robe flag and commits before dispatching.
		/// </summary>
		public bool SetDefaultOutfit()
		{
			_replaceOutfitData.resetData(string.Empty);
			_replaceOutfitData.FillRemoveList(_data.items);

			_data.items = _data.defaultItems.Select(item => item.Clone()).ToList();
			_isWearingRobe = false;
			SaveCurrentOutfit();

			_replaceOutfitData.FillAddList(_data.items);
			_replaceOutfitData.CleanDuplicateItems();
			
			avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
			return true;
		}

		/// <summary>
		/// Copies _data into the snapshot before saving, so the snapshot always matches what was
		/// just saved.
		/// </summary>
		public bool SaveCurrentOutfit()
		{
			_currentOutfit = _data.Clone() as OutfitStateData;
			return Save();
		}
		
		/// <summary>
		/// Puts robe clones into both the worn items and the snapshot, so BackToCurrent also
		/// returns to the robe. IsCurrentOutfit is left unchanged.
		/// </summary>
		public bool SetRobe()
		{
			_isWearingRobe = true;
			_replaceOutfitData.resetData(string.Empty);
			_replaceOutfitData.FillRemoveList(_data.items);
			_data.items = _robItems.Select(item => item.Clone()).ToList();
			_currentOutfit.items = _robItems.Select(item => item.Clone()).ToList();
			_replaceOutfitData.FillAddList(_data.items);
			_replaceOutfitData.CleanDuplicateItems();
			
			avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
			return Save();			
		}

		/// <summary>
		/// Clears the worn items and saves without touching the snapshot; IsNaked then returns
		/// true.
		/// </summary>
		public bool Undress()
		{
			_replaceOutfitData.resetData(string.Empty);
			_replaceOutfitData.FillRemoveList(_data.items);
			_data.items.Clear();

			avatarOutfitReplaceSignal.Dispatch(_replaceOutfitData);
			return Save();			
		}

		public bool IsNaked()
		{
			return _data.items.Count == 0;
		}
		
		/// <summary>
		/// Needs Feet plus either Body or both Legs and Torso. The robe fails unless
		/// testForGuestsInParty is set. A passed list is checked instead of the worn items, and its
		/// items get configs attached first. Example: Torso and Feet only gives false.
		/// </summary>
		public bool IsDressedForOutside(List<OutfitItemData> items = null, bool testForGuestsInParty = false)
		{
			if(_isWearingRobe && testForGuestsInParty == false)
			{
				return false;
			}
			
			bool isWearingBody = IsWearingItemOnTarget("Body", items);
			bool isWearingLegs = IsWearingItemOnTarget("Legs", items);
			bool isWearingTorso = IsWearingItemOnTarget("Torso", items);
			bool isWearingFeet = IsWearingItemOnTarget("Feet", items);
			
			
			
			if(isWearingFeet)
			{
				if (isWearingBody)
					{
						return true;
					}
				if (isWearingLegs) 
				{
					if(isWearingTorso)
					{
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Predicts IsDressedForOutside after wearing the item. A kept Body counts only when it is
		/// not the robe and the new item is not Legs or Torso, which AddOutfitItem would use to
		/// drop Body. Example: dress worn, no shoes, a Feet item gives true.
		/// </summary>
		public bool WillCurrentItemCompleteOutfit(InventoryItemData itemData)
		{
			string itemTarget = itemData.GetConfig().itemProperty.target;
			
			bool isWearingBody = IsWearingItemOnTarget("Body");
			bool isWearingLegs = IsWearingItemOnTarget("Legs");
			bool isWearingTorso = IsWearingItemOnTarget("Torso");
			bool isWearingFeet = IsWearingItemOnTarget("Feet");
			
			bool isWearingFeetAfterChange = isWearingFeet || itemTarget == "Feet";
			
			bool isWearingBodyAfterChange = itemTarget == "Body" || (isWearingBody && !_isWearingRobe && itemTarget != "Legs" && itemTarget != "Torso");
			
			if(!isWearingFeetAfterChange)
			{
				return false;
			}
			
			if(isWearingBodyAfterChange)
			{
				return true;
			}
			else
			{
				bool isWearingTorsoAfterChange = isWearingTorso || itemTarget == "Torso";
				bool isWearingLegsAfterChange = isWearingLegs || itemTarget == "Legs";
				if (isWearingTorsoAfterChange)
					{
						if (isWearingLegsAfterChange)
						{
							return true;
						}
					}
			}
			return false;
		}
		
		/// <summary>
		/// For a passed list, each item's config is fetched by id and set first because IsOfTarget
		/// relies on it; this changes the caller's items.
		/// </summary>
		private bool IsWearingItemOnTarget(string target, List<OutfitItemData> outfitItems = null)
		{
			if (outfitItems == null)
			{
				return _data.items.FirstOrDefault(item => item.IsOfTarget(target)) != null;
			}
			outfitItems.ForEach(item => {
				OutfitItemConfigData config = configModel.GetConfigById(item.id);
				item.SetConfig(config);
			});

			return outfitItems.FirstOrDefault(item => item.IsOfTarget(target)) != null;
		}
		
		/// <summary>
		/// True only without the robe, with Body or both Legs and Torso worn, and with no Feet
		/// item.
		/// </summary>
		public bool IsDressedForOutsideWithoutShoes()
		{
			if(_isWearingRobe)
			{
				return false;
			}
			
			if (_data.items.FirstOrDefault(item => item.IsOfTarget("Body")) == null)
			{
				if (_data.items.FirstOrDefault(item => item.IsOfTarget("Legs")) == null || _data.items.FirstOrDefault(item => item.IsOfTarget("Torso")) == null)
				{
					return false;
				}
			}
			
			if(_data.items.FirstOrDefault(item => item.IsOfTarget("Feet")) == null)
			{
				return true;
			}
			
			return false;
		}
		
		public bool IsDefaultItem(string itemId)
		{
			return _data.defaultItems.FirstOrDefault(item => item.id == itemId) != null;
		}

		/// <summary>
		/// Returns null while robed, and also when any borrowed item is worn and
		/// includeBorrowedItems is false, even if the matching item is owned. A clone is returned
		/// so callers cannot edit state.
		/// </summary>
		public OutfitItemData GetItemOfCategory(string categoryId, bool includeBorrowedItems = true)
		{
			if (_isWearingRobe)
			{
				return null;
			}

			if(IsWearingBorrowedItem() && !includeBorrowedItems)
			{
				return null;
			}

			OutfitItemData itemData = _data.items.FirstOrDefault(item => item.IsOfCategory(categoryId));
			return itemData != null ? itemData.Clone() : null;
		}
		
		/// <summary>
		/// Returns a copy, so callers cannot change the snapshot.
		/// </summary>
		public OutfitStateData GetCurrentState()
		{
			return _currentOutfit.Clone() as OutfitStateData;
		}

		/// <summary>
		/// Null or empty restrictions pass; Makeup restrictions are skipped; every other
		/// restriction must pass.
		/// </summary>
		public bool CanPlayerMatchItemRestrictions(List<ItemRestrictionData> restrictions)
		{
			if (restrictions == null || restrictions.Count == 0)
			{
				return true;
			}

			foreach (var res in restrictions)
			{
				if (res.type == "Makeup")
				{
					continue;
				}

				if (CanPlayerMatchItemRestriction(res) == false)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Criteria narrow the worn items in turn, and any criterion that leaves none fails.
		/// Example: target "tops", stylePoints 5 and tags "red,casual" need a worn item in category
		/// tops rated at least 5 whose tags match both parts.
		/// </summary>
		public bool CanPlayerMatchItemRestriction(ItemRestrictionData restriction)
		{
			if (restriction == null)
			{
				return true;
			}

			if (restriction.type == "Makeup")
			{
				return true;
			}


			// For this type the target is compared against worn item ids; the target check below
			// still applies to it.
			if (restriction.type == "Specific Outfit")
			{
				// The requirement is met only when an item with the target id is worn.
				if (!_data.items.Any(item => item.id == restriction.target))		// Outfit requirement, player doesn't have restriction
				{
					return false;
				}
			}

			// A lazy sequence over the live item list; each Count below re-runs the filters built
			// so far.
			IEnumerable<OutfitItemData> itemsToCheckRest = _data.items.Select(item => item);

			if (restriction.target.IsNullOrEmpty() == false)
			{
				string restrictionTarget = restriction.target.ToLower();
				itemsToCheckRest = itemsToCheckRest.Where(item => item.IsOfCategoryLower(restrictionTarget));
				if (itemsToCheckRest.Count() == 0)
				{
					return false;
				}
			}

			if (restriction.stylePoints > 0)
			{
				itemsToCheckRest = itemsToCheckRest.Where(item => item.GetConfig().ratePoints >= restriction.stylePoints);
				if (itemsToCheckRest.Count() == 0)
				{
					return false;
				}
			}
			if (restriction.tags.IsNullOrEmpty() == false)
			{
				// Split only on commas, with no trimming, so "red, casual" yields " casual".
				var tagsList = restriction.tags.Split(new [] {','}).ToList();
				itemsToCheckRest = itemsToCheckRest.Where(item => item.ContainsTags(tagsList));
				if (itemsToCheckRest.Count() == 0)
				{
					return false;
				}
			}

			return true;
		}
	}
}
