/*
 * Keeps the local player's doll in sync with the saved makeup and outfit state and with live
 * customization previews, all driven by injected signals. OnRegister runs the base registration
 * and then InitDollState, which applies the stored makeup and then the stored outfit. AddListeners
 * and RemoveListeners pair each signal with its handler, so a new handler must go into both.
 * Makeup updates, makeup resets and dirty panel resets all reapply the whole item list from
 * makeupStateModel. A preview instead pushes one item straight onto the doll and reports where it
 * landed.
 */
using System.Collections.Generic;
using TabTale;
using TabTale.AssetManagement;

namespace TabTale.CityGirl.AvatarSystem
{
	public class LocalPlayerAvatar : PlayerAvatar
	{
		public LocalPlayerAvatar()
		{
		}

		[Inject]
		public OutfitStateModel outfitStateModel { get; set; }

		[Inject]
		public AvatarMakeupFixAfterRestartSignal avatarMakeupFixAfterRestartSignal { get; set; }

		[Inject]
		public AvatarOutfitReplaceSignal outfitReplaced { get; set; }

		[Inject]
		public CategoryConfigModel makeupCategoryConfigModel { get; set; }

		[Inject]
		public PreviewCustomizationItemSignal makeupItemSelectSignal { get; set; }

		[Inject]
		public AvatarMakeupSetSignal avatarMakeupSetSignal { get; set; }

		[Inject]
		public AvatarMakeupResetSignal avatarMakeupResetSignal { get; set; }

		[Inject]
		public CustomizationPanelResetSignal customizationPanelResetSignal { get; set; }

		[Inject]
		public AvatarMakeUpPositionUpdatedSignal makeupPositionUpdatedSignal { get; set; }

		/// <summary>
		/// Resolves the optional animation target id through AvatarTarget.Get. If the id is
		/// missing, or names a target that is not an OutfitTarget, the as-cast leaves null and the
		/// outfit changes are applied with no animation target.
		/// </summary>
		private void OnReplaceOutfit(ReplaceOutfitData data)
		{
			OutfitTarget animationTarget = null;
			if (data.animationTarget != null)
			{
				animationTarget = AvatarTarget.Get(data.animationTarget) as OutfitTarget;
			}
			ApplyOutfitChanges(data.removeItems, data.addItems, animationTarget);
		}

		protected override void AddListeners()
		{
			avatarMakeupSetSignal.AddListener(OnMakeupUpModelUpdated);
			avatarMakeupResetSignal.AddListener(ResetMakeup);
			makeupItemSelectSignal.AddListener(OnPreviewCustomization);
			customizationPanelResetSignal.AddListener(ResetCustomizationItems);
			outfitReplaced.AddListener(OnReplaceOutfit);
			avatarMakeupFixAfterRestartSignal.AddListener(InitDollState);
		}

		protected override void RemoveListeners()
		{
			makeupItemSelectSignal.RemoveListener(OnPreviewCustomization);
			avatarMakeupSetSignal.RemoveListener(OnMakeupUpModelUpdated);
			avatarMakeupResetSignal.RemoveListener(ResetMakeup);
			customizationPanelResetSignal.RemoveListener(ResetCustomizationItems);
			outfitReplaced.RemoveListener(OnReplaceOutfit);
			avatarMakeupFixAfterRestartSignal.RemoveListener(InitDollState);
		}

		/// <summary>
		/// Both item arguments are ignored; the full current makeup list is reapplied rather than
		/// swapping only the changed item.
		/// </summary>
		private void OnMakeupUpModelUpdated(ItemPropertyData newItem, ItemPropertyData oldItem)
		{
			SetCustomizationToDoll(makeupStateModel.GetState().items, null);
		}

		private void InitDollState()
		{
			SetDollDataFromAvatarModel();
		}

		public void SetSelfie()
		{
			AnimationController.Pose.CrossfadeToState("QuickSelfie", this, 0.2f);
		}

		/// <summary>
		/// When the makeup list is null the method returns before the outfit step, so neither
		/// makeup nor outfit is applied.
		/// </summary>
		private void SetDollDataFromAvatarModel()
		{
			IEnumerable<MakeupItemData> items = makeupStateModel.GetState().items;
			if (items == null)
			{
				Logger.LogError(LoggerModules.AvatarSystem, string.Format("local avatar has null makeup items - avatar will be uuuuggglllyyy!"));
				return;
			}

			this.SetCustomizationToDoll(items, null);
			SetOutfitToDoll(outfitStateModel.GetState().items, null);
		}

		private void ResetMakeup()
		{
			IEnumerable<MakeupItemData> items = makeupStateModel.GetState().items;
			if (items == null)
			{
				Logger.LogError(LoggerModules.AvatarSystem, string.Format("local avatar has null makeup items - avatar will be uuuuggglllyyy!"));
				return;
			}

			this.SetCustomizationToDoll(items, null);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		/// <summary>
		/// Builds a Customization from the item's colour and asset and puts it on the doll's slot
		/// for that target, without changing makeupStateModel here. It then sends the avatar's
		/// world position and that slot's location marker through makeupPositionUpdatedSignal, and
		/// refreshes the animator using animationResetDelay.
		/// </summary>
		private void OnPreviewCustomization(MakeupItemConfigData item)
		{
			CustomizationTarget avatarTarget = item.itemProperty.GetAvatarTarget();
			Customization customization = new Customization() { color = item.itemProperty.GetRgb(), itemResource = item.itemProperty.asset };
			SetCustomizationToDoll(avatarTarget, customization, true, null);

			var marker = _doll.GetLocationMarker(avatarTarget);
			this.makeupPositionUpdatedSignal.Dispatch(this.gameObject.transform.position, marker);

			AnimationController.UpdateAnimator(animationResetDelay);
		}

		/// <summary>
		/// A clean panel needs no work; only when dirty is the stored makeup list reapplied, which
		/// replaces any previewed items.
		/// </summary>
		private void ResetCustomizationItems(bool dirty)
		{
			if(dirty)
				this.SetCustomizationToDoll(makeupStateModel.GetState().items, null);
		}

		protected override void OnRegister()
		{
			base.OnRegister();
			InitDollState();
		}
	}
}
