/*
 * Lists the skills that can currently be bought and handles learning or skipping them. On register
 * it asks the config model for buyable skills given the skill state, then fills the list. Rows get
 * learn and skip handlers as they are added and lose them when removed. Learning charges the costs
 * to currency and collectibles. Skipping checks the instant-finish costs and charges them to
 * currency, or shows a dialog. On success the skill is upgraded and the list rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using strange.extensions.mediation.impl;

namespace TabTale.CityGirl
{
	public class SkillsPanelView : GameView
	{
		public SkillsItemsListView skillsItemListView;

		[Inject]
		public SkillConfigModel SkillConfigModel { get; set; }

		[Inject]
		public CurrencyStateModel CurrencyStateModel { get; set; }

		[Inject]
		public CollectibleStateModel CollectibleStateModel { get; set; }

		[Inject]
		public SkillStateModel skillStateModel { get; set; }

		[Inject]
		public IGeneralDialogService generalDialog { get; set; }

		protected override void OnRegister ()
		{
			base.OnRegister ();
			UpdateData ();
		}

		void UpdateData()
		{
			List<SkillConfigData> listData = GetDataList ();
			skillsItemListView.SetItems (listData);
		}

		List<SkillConfigData> GetDataList()
		{
			return this.SkillConfigModel.GetBuyableSkills (skillStateModel.GetState ());
		}

		protected override void AddListeners()
		{
			// Handlers go through the list's add and remove callbacks, so rows created by a
			// rebuild get them and dropped rows release them.
			skillsItemListView.ItemAddedAction += AddPurchaseItemEvents;
			skillsItemListView.ItemRemovedAction += RemovePurchaseItemEvents;
		}

		protected override void RemoveListeners()
		{
			skillsItemListView.ItemAddedAction -= AddPurchaseItemEvents;
			skillsItemListView.ItemRemovedAction -= RemovePurchaseItemEvents;
		}

		void AddPurchaseItemEvents(SkillItemView itemView)
		{
			itemView.LearnPressedEvent += HandleLearnPressedEvent;
			itemView.SkipPressedEvent += HandleSkipPressedEvent;
		}

		void RemovePurchaseItemEvents(SkillItemView itemView)
		{
			itemView.LearnPressedEvent -= HandleLearnPressedEvent;
			itemView.SkipPressedEvent -= HandleSkipPressedEvent;
		}

		void HandleSkipPressedEvent (SkillItemView itemView)
		{
			List<CostData> cost = itemView._data.instantFinishCosts;
			// Skip uses only the currency model; if the instant-finish costs are unaffordable,
			// nothing is charged and the dialog appears.
			if (this.CurrencyStateModel.CanPlayerAffordCosts (cost)) {
				this.CurrencyStateModel.DecreaseCosts(cost);
				GetSkillAndRefresh(itemView._data);
			} else {
				ShowNotEnoughMoneyDialog ();
			}
		}

		void HandleLearnPressedEvent (SkillItemView itemView)
		{
			// No affordability check here; SkillItemView disables the learn button when either
			// model cannot cover the costs.
			List<CostData> cost = itemView._data.costs;
			this.CurrencyStateModel.DecreaseCosts(cost);
			this.CollectibleStateModel.DecreaseCosts(cost);
			GetSkillAndRefresh (itemView._data);
		}

		void GetSkillAndRefresh(SkillConfigData _data)
		{
			skillStateModel.UpgradeSkill (_data.type);
			// Rebuilds the list from the updated state so rows reflect the upgrade and the spent
			// resources.
			UpdateData ();
		}

		public void ShowNotEnoughMoneyDialog(string title, string message, string imgPrefabPath = null) {
			GeneralDialogData generalDialogData = new GeneralDialogData ();
			generalDialogData.title = title;
			generalDialogData.message = message;
			generalDialogData.imagePrefabPath = imgPrefabPath;
			generalDialog.Show (generalDialogData, true, false);
		}

		public void ShowNotEnoughMoneyDialog()
		{
			// Fixed title and message with no image prefab.
			ShowNotEnoughMoneyDialog ("Yo!", "Not enough diamonds to skip");
		}
	}
}
