/*
 * Keeps a doll dressed by asking the avatar engine for item bindings asynchronously and applying
 * each result when it arrives. Outfit and customization bindings are held in two per-target maps.
 * A coverup index records which targets each outfit item hides, and it drives Cover and Expose
 * counts on the hidden bindings. Outfit paths detach replaced bindings, attach new ones to the
 * doll and update the animator, then fire signals. Batch setters called before `_isRegisterFired`
 * is set repost themselves to the dispatcher until it is. Show and Hide toggle offscreen mesh
 * updates, binding visibility, parenting and the active state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	[RequireComponent(typeof(AvatarDoll))]
	public class PlayerAvatar : GameView
	{
		/// <summary>
		/// Set when SetOutfitToDoll gets a null item list, a null binding bag or a missing binding.
		/// Once set, Show refuses to activate the avatar, and no code here clears it.
		/// </summary>
		bool _hadCriticalError;

		protected AvatarDoll _doll;
		PlayerAnimationController _animationController;
		/// <summary>
		/// Frame at which Awake ran; FrameAge counts from it.
		/// </summary>
		int _birthFrame;

		/// <summary>
		/// The one in-flight ApplyOutfitChanges batch. A new call cancels it, so only the latest
		/// batch's result is applied.
		/// </summary>
		IBatchRequest<BindingKey, IDressupItemBinding> _batchOutfitRequest;

		/// <summary>
		/// Built with a null default, which the null checks after indexer lookups on empty slots
		/// rely on.
		/// </summary>
		DefaultingDictionary<CustomizationTarget, IDressupItemBinding> _customizstionAttachmentsByTarget = 
			new DefaultingDictionary<CustomizationTarget, IDressupItemBinding>(null);

		DefaultingDictionary<OutfitTarget, IDressupItemBinding> _outfitAttachmentsByTarget = 
			new DefaultingDictionary<OutfitTarget, IDressupItemBinding>(null);

		/// <summary>
		/// Maps an outfit target to the targets its item hides. Each hidden target gets Cover(1)
		/// when an entry is written and Expose(1) when it is removed, which keeps the counts
		/// paired.
		/// </summary>
		Index<OutfitTarget, OutfitTarget> _coverups = new Index<OutfitTarget, OutfitTarget>();

		/// <summary>
		/// Both events start with empty handlers, so they can be raised without a null check.
		/// </summary>
		public event Action AboutToDressEvent = () => {};
		public event Action<OutfitItemData> OutfitItemSetToDoll = (item) => {};

		/// <summary>
		/// Pending single-item requests. SetOutfitItemToDoll cancels and clears every entry before
		/// adding one, and each listener removes itself when its request completes.
		/// </summary>
		IList<OutfitListener> _outfitListeners = new List<OutfitListener>();

		[Inject]
		public IAvatarEngine avatarEngine { get; set; }

		[Inject]
		public MakeupStateModel makeupStateModel { get; set; }

		[Inject]
		public ReactToOutfit reactToOutfit { get; set; }

		[Inject]
		public ReactToCustomization reactToCustomization { get; set; }

		[Inject]
		public AvatarOutfitChangesApplied avatarOutfitChangesApplied { get; set; }

		[Inject]
		public AvatarOutfitChangesFailed avatarOutfitChangesFailed { get; set; }

		/// <summary>
		/// Delay passed to UpdateAnimator after every attach, detach or customization change.
		/// </summary>
		public float animationResetDelay = 0.5f;

		public AvatarDoll Doll
		{
			get { return _doll; }
		}

		public PlayerAnimationController AnimationController
		{
			get
			{
				if (_animationController == null)
				{
					// Cached after the first non-null lookup; if the component is absent this is
					// retried on every access.
					_animationController = GetComponent<PlayerAnimationController>();
				}
				return _animationController;
			}
		}

		public Layer Layer
		{
			// Before Awake assigns `_doll`, reads return Layer.Default and writes are dropped.
			get { return _doll != null ? _doll.Layer : Layer.Default; }
			set { if (_doll != null) _doll.Layer = value; }
		}

		/// <summary>
		/// A positive delay schedules the 3-second crossfade through the coroutine factory; zero or
		/// a negative value runs it at once.
		/// </summary>
		public void JumpToRandomPoseState(float delay = 0)
		{
			if (delay > 0)
			{
				GameApplication.Instance.CoroutineFactory.DelayAction(() =>
				{
					this.AnimationController.Pose.CrossfadeToRandomState(this, 3f);
				}, delay);
			}
			else
			{
				this.AnimationController.Pose.CrossfadeToRandomState(this, 3f);
			}
		}

		/// <summary>
		/// A null item first goes through RemoveAttachmentByTarget, which cancels reactions and
		/// exposes the targets this slot was hiding. The slot is then stored. If the avatar is in
		/// the Walk pose, the pose is re-entered after a warning.
		/// </summary>
		protected void SetAttachmentByTarget(OutfitTarget target, IDressupItemBinding item)
		{
			if (item == null)
			{
				RemoveAttachmentByTarget(target);
			}

			_outfitAttachmentsByTarget [target] = item;

			if (AnimationController != null)
			{
				var pose = AnimationController.Pose;

				if (pose != null)
				{
					if (ReferenceEquals(pose, AvatarPose.Walk))
					{
						Logger.LogWarning(LoggerModules.AvatarSystem,
							string.Format(
								"item set on avatar while in pose {0} - this probably means putting on clothes while walking, which is a bad idea",
								pose.Name));

						pose.Enter(this);
					}
				}
			}
		}

		protected IDressupItemBinding GetAttachmentByTarget(OutfitTarget target)
		{
			return _outfitAttachmentsByTarget [target];
		}

		
		/// <summary>
		/// Cancels reactions and drops the slot. Every target this slot's item was hiding gets one
		/// Expose, then the coverup list is dropped. The Walk pose is handled as in
		/// SetAttachmentByTarget.
		/// </summary>
		void RemoveAttachmentByTarget(OutfitTarget target)
		{
			AnimationController.CancelReactions();
			_outfitAttachmentsByTarget.Remove(target);

			var list = _coverups[target];

			if (list != null)
			{
				foreach (var t in list)
				{
					ExposeTarget(t);
				}
			}
			_coverups.Remove(target);

			if (AnimationController != null)
			{
				var pose = AnimationController.Pose;

				if (pose != null)
				{
					if (ReferenceEquals(pose, AvatarPose.Walk))
					{
						Logger.LogWarning(LoggerModules.AvatarSystem,
							string.Format(
								"item removed from avatar while in pose {0} - this probably means putting on clothes while walking, which is a bad idea",
								pose.Name));

						pose.Enter(this);
					}
				}
			}
		}

		/// <summary>
		/// Adds one cover to whatever binding occupies the target; an empty slot is left alone.
		/// </summary>
		void CoverTarget(OutfitTarget target)
		{
			IDressupItemBinding item = _outfitAttachmentsByTarget[target];
			if (item != null)
				item.Cover (1);
		}

		void ExposeTarget(OutfitTarget target)
		{
			IDressupItemBinding item = _outfitAttachmentsByTarget[target];
			if (item != null)
				item.Expose (1);
		}

		/// <summary>
		/// Empties the slot map and the coverup index without detaching anything from the doll,
		/// which is why Undress detaches first.
		/// </summary>
		protected void ClearOutfitAttachmentsByTarget()
		{
			AnimationController.CancelReactions();
			_outfitAttachmentsByTarget.Clear();

			foreach (var t in _coverups.Values.SelectMany(l => l))
			{
				ExposeTarget(t);
			}
			_coverups.Clear();
		}

		public DefaultingDictionary<OutfitTarget, IDressupItemBinding> Outfit
		{
			get { return _outfitAttachmentsByTarget; }
		}

		/// <summary>
		/// Lazy, so each enumeration reflects the current maps: outfit values first, then
		/// customization values, including any null entries stored in a slot.
		/// </summary>
		IEnumerable<IDressupItemBinding> GetAttachedItems()
		{
			foreach (var binding in _outfitAttachmentsByTarget.Values)
			{
				yield return binding;
			}

			foreach (var binding in _customizstionAttachmentsByTarget.Values)
			{
				yield return binding;
			}
		}

		public IEnumerable<IDressupItemBinding> AttachedItems
		{
			get { return GetAttachedItems(); }
		}

		/// <summary>
		/// The doll is fetched here, so Doll, Layer and every attach path depend on Awake having
		/// run.
		/// </summary>
		void Awake()
		{
			_birthFrame = Time.frameCount;

			_doll = GetComponent<AvatarDoll>();

			base.Awake();
		}

		/// <summary>
		/// For example, Awake at frame 100 and a read at frame 103 gives 3.
		/// </summary>
		public int FrameAge
		{
			get
			{
				return Time.frameCount - _birthFrame;
			}
		}


		IDictionary<CustomizationTarget, Customization> GetCustomization(IEnumerable<ItemPropertyData> items)
		{
			// ToDictionary throws if two items resolve to the same target.
			return items.ToDictionary(item => item.GetAvatarTarget(), item =>
			{
				Customization customization = new Customization();
				customization.color = item.GetRgb();
				customization.itemResource = item.asset;
				return customization;
			});
		}

		/// <summary>
		/// Detaches every non-null outfit binding (removing it from the doll and releasing it to
		/// the engine), then clears the slots and coverups. Customizations are untouched.
		/// </summary>
		public void Undress()
		{
			var attachedBindings = _outfitAttachmentsByTarget.Values.Where(v => v != null);

			foreach (var attachedBinding in attachedBindings)
			{
				this.Detach(attachedBinding);
			}

			this.ClearOutfitAttachmentsByTarget();
		}

		public void RemoveCustomizations()
		{
			// Reactions are cancelled before detaching; the customization map is cleared
			// afterwards, even for bindings Detach skipped.
			this.AnimationController.CancelReactions();
			IEnumerable<IDressupItemBinding> attachedBindings = _customizstionAttachmentsByTarget.Values.Where(v => v != null);

			foreach (var attachedBinding in attachedBindings)
			{
				this.Detach(attachedBinding);
			}
			_customizstionAttachmentsByTarget.Clear();
		}

		[Inject]
		public OutfitItemSetToDollSignal outfitItemSetToDoll { get; set; }

		/// <summary>
		/// Applies one finished outfit binding. It replaces a different item on the same target,
		/// empties overlapping targets and attaches the binding. It then raises both notifications
		/// and rebuilds this target's coverups. Re-applying the same binding (`reapplied`) skips
		/// the replacement and the final Cover call.
		/// </summary>
		void OnOutfitItemBindingDone(IDressupItemBinding binding, OutfitItemData itemData)
		{
			if (binding == null) return;
			OutfitTarget target = itemData.GetAvatarTarget();

			IDressupItemBinding currentAttachedItem = GetAttachmentByTarget(target);
			bool reapplied = currentAttachedItem == binding;
			if (currentAttachedItem != null && currentAttachedItem != binding)
			{
				Detach(currentAttachedItem);
				RemoveAttachmentByTarget(target);
			}

			IEnumerable<OutfitTarget> overlappingTargets = target.GetOverlappingTargets();
			foreach (var overlappingTarget in overlappingTargets)
			{
				currentAttachedItem = GetAttachmentByTarget(overlappingTarget);
				// Overlapping slots holding another binding are always emptied; one whose Item is
				// gone is not detached, but its slot is still cleared.
				if (currentAttachedItem != null && currentAttachedItem != binding)
				{
					if (currentAttachedItem.Item == null)
					{
					}
					else
					{
						Detach (currentAttachedItem);
					}

					SetAttachmentByTarget(overlappingTarget, null);
				}
			}

			if (itemData != null)
			{
				target = itemData.GetAvatarTarget();

				if (binding != null)
				{
					this.Attach(target, binding);
					this.AnimationController.UpdateAnimator(animationResetDelay);
				}
			}

			if (itemData != null && target != null)
			{
				OutfitItemSetToDoll(itemData);
				outfitItemSetToDoll.Dispatch(itemData);

				// The old coverups are exposed before the list is replaced, so applying an item
				// twice does not leave its hidden targets covered twice.
				var previousCoverups = _coverups[target];
				if (previousCoverups != null)
				{
					foreach (var t in previousCoverups)
					{
						ExposeTarget(t);
					}
				}
				_coverups[target] = itemData.GetObscuredTargets().ToList();

				foreach (var t in _coverups[target])
					{
						CoverTarget(t);
					}

				// The new binding is covered once per coverup list naming its own target. For
				// example, lists {Top:[Shirt]} and {Coat:[Shirt]} give a Shirt item Cover(2).
				IList<OutfitTarget> coveredUpTargets = _coverups.Values.SelectMany(l => l).ToList();
				int coverUpCount = coveredUpTargets.Count(t => t == target);

				if (coverUpCount > 0 && !reapplied)
				{
					binding.Cover(coverUpCount);
				}
			}
		}

		/// <summary>
		/// Cancels every pending single-item request, so only the newest item's result reaches
		/// OnOutfitItemBindingDone. The request is returned for the caller to observe; a null item
		/// returns null.
		/// </summary>
		protected IRequest<BindingKey, IDressupItemBinding> SetOutfitItemToDoll(OutfitItemData itemData)
		{
			if (itemData == null)
			{
				Logger.LogWarning(LoggerModules.AvatarSystem, "null item set to avatar");
				return null;
			}

			foreach (var outfitListener in _outfitListeners)
			{
				outfitListener.Cancel();
			}

			_outfitListeners.Clear();

			var request = this.avatarEngine.RequestBinding(this._doll, itemData.GetConfig().itemProperty.asset);

			_outfitListeners.Add(new OutfitListener(itemData, this, request));

			return request;
		}

		/// <summary>
		/// Detaches the current binding and empties the slot. Exceptions are logged, not rethrown,
		/// so a batch of removals continues.
		/// </summary>
		protected void OnOutFitItemRemoved(OutfitItemData itemData)
		{
			try
			{
				var avatarTarget = itemData.GetAvatarTarget();
				IDressupItemBinding currentItem = GetAttachmentByTarget(avatarTarget);
				if (currentItem != null)
				{
					this.Detach(currentItem);
				}
				SetAttachmentByTarget(avatarTarget, null);
			}
			catch (Exception ex)
			{
				Logger.LogError(LoggerModules.AvatarSystem, String.Format("exception while removing item {0} from avatar: {1}\n{2}", itemData.GetConfig().itemProperty.asset, ex.Message, ex.StackTrace));
			}
		}

		/// <summary>
		/// Replaces the pending batch and raises AboutToDressEvent only when there are additions.
		/// Bindings are requested for additions with a valid config. The result is applied all or
		/// nothing: removals run only once every addition has a binding, then additions, the
		/// optional reaction, the animator update and the applied signal.
		/// </summary>
		public void ApplyOutfitChanges(IEnumerable<OutfitItemData> removals, IEnumerable<OutfitItemData> additions, OutfitTarget reactionTarget)
		{
			if(this._batchOutfitRequest != null)
			{
				this._batchOutfitRequest.Cancel();
				this._batchOutfitRequest = null;
			}

			if (additions == null)
			{
				additions = Enumerable.Empty<OutfitItemData>();
			}

			bool hasAdditions = additions != null && additions.Count() > 0;

			if(hasAdditions)
			{
				AboutToDressEvent();
			}

			List<string> itemResourceList = new List<string>();
			// An addition with a null config or itemProperty is logged and contributes no asset to
			// the request.
			foreach (OutfitItemData additionItemData in additions)
			{
				if(additionItemData.GetConfig() == null || additionItemData.GetConfig().itemProperty == null)
				{
					Logger.LogError(LoggerModules.AvatarSystem, 
						"ApplyOutfitChanges: Got outfitData with null config or itemProperty itemId=" + additionItemData.id + " item: " + additionItemData.ToLogString());
				}
				else
				{
					itemResourceList.Add (additionItemData.GetConfig().itemProperty.asset);
				}
				
			}

			this._batchOutfitRequest = this.avatarEngine.RequestBindings(this._doll, itemResourceList);
			this._batchOutfitRequest.AddListener((r, bb) =>
			{
				if(bb == null)
				{
					//if we returned with a null bag of bindings, its the same as a failure with no callback to the client
					this.avatarOutfitChangesFailed.Dispatch();
					return;
				}
				
				//we are unable to have null bindings here, its a hig risk for corrupted outfit
				bool haveMissingBindings = bb.Values.Count(v => v != null) != additions.Count();
				if(haveMissingBindings)
				{
					Logger.LogError(LoggerModules.AvatarSystem, "there are missing results in an apply outfit changes request, will do nothing, as removing with missing results may cause the avatar to strip , ids:" + 
					                additions.Aggregate(string.Empty, (text, next) => text + next.id + ","));
					this.avatarOutfitChangesFailed.Dispatch();
					return;
				}

				foreach (OutfitItemData removedItemData in removals)
				{
					this.OnOutFitItemRemoved(removedItemData);
				}
				
				foreach (OutfitItemData addedItemData in additions)
				{
					// Looked up by doll plus asset, matching the keys the engine returns for the
					// request above.
					BindingKey key = new BindingKey(this._doll, addedItemData.GetConfig().itemProperty.asset);
					IDressupItemBinding itemBinding;
					if (bb.TryGetValue(key, out itemBinding))
					{
						if (itemBinding != null)
						{
							this.OnOutfitItemBindingDone(itemBinding, addedItemData);
						}
					}
				}

				if(reactionTarget != null)
				{
					this.reactToOutfit.Dispatch(reactionTarget);
				}

				this.AnimationController.UpdateAnimator(this.animationResetDelay);
				this.avatarOutfitChangesApplied.Dispatch();
			});
		}
		
		/// <summary>
		/// Loads a full outfit. A null list marks a critical error and deactivates the avatar; an
		/// empty list only runs the handler. On every path through the listener the handler is
		/// called once.
		/// </summary>
		public void SetOutfitToDoll(IEnumerable<OutfitItemData> items, Action handler = null)
		{
			if (!_isRegisterFired)
			{
				GameApplication.Instance.Dispatcher.Post(() =>
				{
					this.SetOutfitToDoll(items, handler);
				}, 1);

				return;

			}

			if (items.IsNullOrEmpty())
			{
				if (items == null)
				{
					Logger.LogError(LoggerModules.AvatarSystem, "SetOutfitToDoll items is null in avatar:+" + this.name);
					_hadCriticalError = true;
					this.gameObject.SetActive(false);
				}

				if (handler != null) { handler(); }
				return;
			}

			// Keyed by asset, so two items with the same asset keep only the later one.
			DefaultingDictionary<string, OutfitItemData> outfit = new DefaultingDictionary<string, OutfitItemData>(null);

			foreach (var item in items)
			{
				if (item == null)
				{
					Logger.LogError(LoggerModules.AvatarSystem, "null item in outfit! total item count: "+items.Count());
					continue;
				}

				OutfitItemConfigData kConfigData = item.GetConfig();
				if (kConfigData == null)
				{
					Logger.LogError(LoggerModules.AvatarSystem, "missing config data for item: " + item.id);
					continue;
				}

				outfit[item.GetConfig().itemProperty.asset] = item;
			}

			// Same filter as the loop above, but duplicate assets stay in the request.
			IEnumerable<string> assets =
				items.Where(i => i != null).Where(i => i.GetConfig() != null).Select(i => i.GetConfig().itemProperty.asset);
			var request = avatarEngine.RequestBindings(_doll, assets);

			request.AddListener(
				(s, bindingBag) =>
				{
					if (bindingBag == null)
					{
						var errorMsg =  "SetOutfitToDoll bindingBag is null in avatar:+" + this.name + " items:";
						foreach (OutfitItemData item in items)
						{
							errorMsg += item.id + ",";
						}
						Logger.LogError(LoggerModules.AvatarSystem, errorMsg  );

						this.gameObject.SetActive(false);
						_hadCriticalError = true;
						if (handler != null) { handler(); }
						return;
					}

					// The old outfit is removed only once the bag has arrived, so the doll stays
					// dressed while loading.
					Undress();

					foreach (var pair in outfit)
					{
						var key = new BindingKey(_doll, pair.Key);
						// A missing key stops the loop with a critical error; items applied before
						// it stay attached.
						if (!bindingBag.ContainsKey(key))
						{
							Logger.LogError(LoggerModules.AvatarSystem, "SetOutfitToDoll cannot find "+ key+ " in bindingBag");
							this.gameObject.SetActive(false);
							_hadCriticalError = true;
							if (handler != null) { handler(); }
							return;
						}
						var itemBinding = bindingBag[key];

						if (itemBinding != null)
						{
							OnOutfitItemBindingDone(itemBinding, pair.Value);
						}
					}

					AnimationController.UpdateAnimator(animationResetDelay);
					if (handler != null) { handler(); }
				});
		}

		/// <summary>
		/// Returns the binding now stored for the target. Passing the same binding again detaches
		/// it (hiding and releasing it in the engine), then attaches it again to the doll without
		/// touching the map. A null binding detaches the current one and stores null.
		/// </summary>
		protected IDressupItemBinding Attach(CustomizationTarget target, IDressupItemBinding binding)
		{
			IDressupItemBinding currentAttachedItem = _customizstionAttachmentsByTarget[target];

			if (currentAttachedItem == binding)
			{
				Detach(currentAttachedItem);
				_doll.Attach(currentAttachedItem, target.AttachmentPoints);
				return currentAttachedItem;
			}

			if (currentAttachedItem != null)
			{
				Detach(currentAttachedItem);
			}

			if (binding != null)
			{
				_doll.Attach(binding, target.AttachmentPoints);
			}
			_customizstionAttachmentsByTarget[target] = binding;
			return binding;
		}

		protected void Attach(OutfitTarget target, IDressupItemBinding binding)
		{
			// Null is ignored and the same binding is a no-op. Otherwise the old binding is
			// detached, the new one is attached to the target's attachment points and recorded
			// through SetAttachmentByTarget.
			if (binding == null) return;
			IDressupItemBinding currentAttachedItem = GetAttachmentByTarget(target);

			if (currentAttachedItem == binding)
			{
				return;
			}

			if (currentAttachedItem != null)
			{
				Detach(currentAttachedItem);
			}

			if (binding != null)
			{
				_doll.Attach(binding, target.AttachmentPoints);
				SetAttachmentByTarget(target, binding);
			}
			else
			{
				RemoveAttachmentByTarget(target);
			}
		}

		/// <summary>
		/// Skips null bindings and bindings whose Item is already destroyed. The order is: off the
		/// doll, hidden, released, then animator update. The maps are not changed here, so callers
		/// clear slots themselves. Exceptions are logged so callers' loops go on.
		/// </summary>
		protected void Detach(IDressupItemBinding binding)
		{
			if (binding == null) return;
			if (binding.Item == null)
			{
				Logger.LogError(LoggerModules.AvatarSystem, "trying to detach an item which was already destroyed!");
				return;
			}
			try
			{
				_doll.Detach(binding);
				avatarEngine.HideBinding(binding);
				avatarEngine.ReleaseBinding(binding);
				AnimationController.UpdateAnimator(animationResetDelay);

			}
			catch (Exception ex)
			{
				Logger.LogError(LoggerModules.AvatarSystem,
					String.Format("exception while detaching item {0}, from avatar doll {1}: {2}\n{3}",
						binding.Item.name, this.name, ex.Message, ex.StackTrace));
			}
		}

		/// <summary>
		/// A null binding leaves the target unchanged. Otherwise the previous preview is cleared
		/// and replaced before attaching and coloring. A requested reaction is posted to the
		/// dispatcher rather than dispatched inline.
		/// </summary>
		void OnCustomizationBinding(IDressupItemBinding binding, CustomizationTarget target, Customization customization, bool react)
		{
			if (binding == null)
			{
				Logger.LogWarning(LoggerModules.AvatarSystem, string.Format("failed to load bining for customization target {0}", target.Name));
				return;
			}

			AnimationController.CancelReactions();
			ClearCustomizationPreview(target);
			_makeupCustomizationPreviewsDict [target] = customization;
			Attach(target, binding);
			_doll.SetColor(target, customization.color);

			if (react)
			{
				GameApplication.Instance.Dispatcher.Post(()=>{
					reactToCustomization.Dispatch(target);
				}, 1);
			}

			this.AnimationController.UpdateAnimator(animationResetDelay);
		}

		/// <summary>
		/// Last customization applied per target. ClearCustomizationPreview calls Revert only for
		/// targets that have an entry.
		/// </summary>
		DefaultingDictionary<CustomizationTarget, Customization> _makeupCustomizationPreviewsDict = new DefaultingDictionary<CustomizationTarget, Customization>(null);

		void ClearCustomizationPreview(CustomizationTarget target)
		{
			var customization = _makeupCustomizationPreviewsDict [target];

			if (customization != null)
			{
				Revert(target);
				_makeupCustomizationPreviewsDict.Remove(target);
			}
		}

		protected void Revert(CustomizationTarget target)
		{
			// Takes the first saved makeup item whose config targets this slot; GetConfig() is
			// called on each item checked.
			var item = this.makeupStateModel.GetState().items.FirstOrDefault(i => i.GetConfig().itemProperty.GetAvatarTarget() == target);

			if (item == null)
			{
				return;
			}
		}

		protected void SetCustomizationToDoll(CustomizationTarget target, Customization customization, bool react, Action handler)
		{
			// Targets with attachment points need an asset binding, so they finish asynchronously
			// and the handler runs after it. Color-only targets are applied at once, with the
			// handler called synchronously.
			if (target.AttachmentPoints.Count > 0)
			{
				var request = avatarEngine.RequestBinding(_doll, customization.itemResource);
				request.AddListener((s, b) =>
				{
					OnCustomizationBinding(b, target, customization, react);
					if (handler != null) { handler(); }
				});
			}
			else
			{
				AnimationController.CancelReactions();
				_doll.SetColor(target, customization.color);
				ClearCustomizationPreview(target);
				_makeupCustomizationPreviewsDict [target] = customization;

				if (react)
				{
					reactToCustomization.Dispatch(target);
				}

				if (handler != null)
				{
					handler();
				}
			}
		}

		/// <summary>
		/// Applies makeup items with reactions off. The shared `count` runs the handler once, after
		/// the last item finishes. For example, three items: each done lambda decrements 3→2→1→0,
		/// and the handler fires at 0. When every target is color-only, this happens inside the
		/// loop.
		/// </summary>
		public void SetCustomizationToDoll(IEnumerable<MakeupItemData> items, Action handler = null)
		{
			if (!_isRegisterFired)
			{
				GameApplication.Instance.Dispatcher.Post(() =>
				{
					this.SetCustomizationToDoll(items, handler);
				}, 1);

				return;

			}

			if (items.IsNullOrEmpty())
			{
				Logger.LogWarning(LoggerModules.AvatarSystem, string.Format("player {0} received empty customization", name));
				if (handler != null) { handler(); }
				this.AnimationController.UpdateAnimator(animationResetDelay);
				return;
			}

			AnimationController.CancelReactions();

			int count = items.Count();
			if (count > 0)
			{
				foreach (var item in items)
				{
					Action done = () =>
					{
						--count;
						if (count == 0 && handler != null) { handler(); }
					};
					SetCustomizationToDoll(item, false, done);
				}
			}
			else if (handler != null) { handler(); }

			this.AnimationController.UpdateAnimator(animationResetDelay);
		}

		protected void SetCustomizationToDoll(MakeupItemData item, bool react, Action handler)
		{
			// Converts the item's target id and hex color into the target and Customization form
			// used by the overload above.
			var avatarTarget = CustomizationTarget.IdToTarget(item.GetConfig().itemProperty.target);
            var customization = new Customization();
            customization.color = ColorUtils.HexToColor(item.color);
            customization.itemResource = item.GetConfig().itemProperty.asset;

            this.SetCustomizationToDoll(avatarTarget, customization, react, handler);
		}

		public Bounds Bounds { get { return base.gameObject.GetBounds(); } }

		/// <summary>
		/// -1 until the first Show; FrameVisible is measured from the most recent Show.
		/// </summary>
		int _showFrame = -1;
		public int FrameVisible { get { return Time.frameCount - _showFrame; } }

		/// <summary>
		/// A critical error blocks showing. Otherwise meshes update offscreen and attached bindings
		/// are shown before activation. Reparenting keeps the local transform (worldPositionStays
		/// is false), and the doll is notified last.
		/// </summary>
		public void Show(Transform parent = null)
		{
			if (_hadCriticalError)
			{
				Logger.LogError(LoggerModules.AvatarSystem,
					"cannot show Avatar " + this.name + " because of a Critical Error");
				return;
			}
			
			_showFrame = Time.frameCount;

			foreach (var mesh in _doll.Meshes)
			{
				mesh.updateWhenOffscreen = true;
			}
			foreach (var binding in _doll.AttachedItems)
			{
				binding.Show();
			}
			base.gameObject.SetActive(true);
			this.gameObject.transform.SetParent(parent, false);
			_doll.OnShow(parent);
		}

		/// <summary>
		/// Used only for the log message in Hide. It checks outfit slots first, then customization
		/// slots, and returns null when neither map holds the binding.
		/// </summary>
		AvatarTarget GetTarget(IDressupItemBinding binding)
		{
			var finding1 = _outfitAttachmentsByTarget.FirstOrDefault(p => p.Value == binding);
			if(finding1.Value == binding)
			{
				return finding1.Key;
			}

			var finding2 = _customizstionAttachmentsByTarget.FirstOrDefault(p => p.Value == binding);
			if (finding2.Value == binding)
			{
				return finding2.Key;
			}
			
			return null;
		}

		/// <summary>
		/// Reparents before hiding bindings and deactivates before notifying the doll. Bindings
		/// whose Item is gone are logged instead of hidden.
		/// </summary>
		public void Hide(Transform parent = null)
		{
			foreach (var mesh in _doll.Meshes)
			{
				mesh.updateWhenOffscreen = false;
			}
			this.gameObject.transform.SetParent(parent, false);

			foreach (var binding in _doll.AttachedItems)
			{
				if (binding.Item != null)
				{
					binding.Hide();
				}
				else
				{
					var target = GetTarget(binding);
					Logger.LogWarning(LoggerModules.AvatarSystem, 
					                  String.Format("hiding avatar {0}: binding item in target {1} is null!", this.name, target != null ? target.Name : "null"));
				}
			}
			base.gameObject.SetActive(false);
			_doll.OnHide(parent);
		}

		public Vector3 LipsLocation
		{
			// World position of the doll's lips marker, read fresh each time.
			get { return _doll.GetLocationMarker(CustomizationTarget.Lips).WorldPosition; }
		}

		/// <summary>
		/// Ties one single-item request to its item data. On completion it forwards to the avatar,
		/// unsubscribes and removes itself from the pending list. Cancel unsubscribes before
		/// cancelling, so a cancelled request never reaches OnOutfitItemBindingDone.
		/// </summary>
		class OutfitListener
		{
			IRequest<BindingKey, IDressupItemBinding> _request;
			OutfitItemData _itemData;
			PlayerAvatar _playerAvatar;

			public OutfitListener(OutfitItemData itemData, PlayerAvatar playerAvatar,
				IRequest<BindingKey, IDressupItemBinding> request)
			{
				this._itemData = itemData;
				this._playerAvatar = playerAvatar;
				this._request = request;
				this._request.AddListener(this.OnOutfitItemBindingDone);
			}

			void OnOutfitItemBindingDone(IRequest<BindingKey, IDressupItemBinding> request, IDressupItemBinding binding)
			{
				this._playerAvatar.OnOutfitItemBindingDone(binding, _itemData);
				request.RemoveListener(this.OnOutfitItemBindingDone);
				this._playerAvatar._outfitListeners.Remove(this);
			}

			public void Cancel()
			{
				this._request.RemoveListener(this.OnOutfitItemBindingDone);
				this._request.Cancel();
			}
		}
	}
}
