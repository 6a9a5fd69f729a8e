/*
 * Renders one buyable skill in the skills list: name, level, skip price and a requirement list.
 * The learn button is enabled only when both the currency and collectible models report the costs
 * as affordable. Learn and skip raise events that carry this view, and SkillsPanelView handles
 * them to charge costs and upgrade the skill.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


namespace TabTale.CityGirl
{
	public class SkillItemData
	{
		public string name;
		public int level;
	}

	public class SkillItemView : GameView, IGenericListData<SkillConfigData>
	{
		public Text uiSkillName;
		public Text uiLevel;
		public Text uiSkipPrice;
		public Button uiButtonSkip;
		public Button uiButtonLearn;
		public SkillRequirementListView skillRequirementListView;
		public SkillConfigData _data;

		/// <summary>
		/// Empty default handlers let the press methods raise the events with no subscribers.
		/// </summary>
		public event Action<SkillItemView> SkipPressedEvent = (SkillItemView s) => {};
		public event Action<SkillItemView> LearnPressedEvent = (SkillItemView s) => {};

		[Inject]
		public CollectibleStateModel collectibleStateModel { get; set; }

		[Inject]
		public SkillStateModel skillStateModel { get; set; }

		[Inject]
		public CurrencyStateModel currencyStateModel { get; set; }

		public void SetData(SkillConfigData data)
		{
			_data = data;
			SetSkillName (data);
			SetSkillLevel (data);
			SetSkipPrice (data);
			SetLearnButtonView (data);
			SetRequirementsView (data); 
		}

		void SetSkillName(SkillConfigData data)
		{
			uiSkillName.text = data.name;
		}

		void SetSkillLevel(SkillConfigData data)
		{
			uiLevel.text = "Level " + data.level.ToString();
		}

		void SetSkipPrice(SkillConfigData data)
		{
			// Expects at least one instant-finish cost; only the first one's value is displayed.
			uiSkipPrice.text = data.instantFinishCosts [0].value.ToString ();
		}

		void SetRequirementsView(SkillConfigData data)
		{
			var costs = data.costs;
			var itemsList = new List<RequirementItemData> ();
			for (int i = 0; i < costs.Count; i++) {
				var requirementItem = new RequirementItemData();
				requirementItem.costData = costs [i];
				requirementItem.current = currencyStateModel.GetQuantity (costs [i].type);
				// A zero currency quantity falls back to the collectible count of the same type.
				// For example, 0 currency and 3 collectibles shows 3; a non-zero currency count is
				// used as is.
				if (requirementItem.current == 0) {
					requirementItem.current = collectibleStateModel.GetQuantity (costs [i].type);		
				}
				itemsList.Add (requirementItem);
			}	
			skillRequirementListView.SetItems (itemsList);
		}

		void SetLearnButtonView(SkillConfigData data)
		{
			// Both models must agree the same cost list is affordable for the button to be
			// clickable.
			bool interactable = currencyStateModel.CanPlayerAffordCosts (data.costs) && collectibleStateModel.CanPlayerAffordCosts(data.costs);
			uiButtonLearn.interactable = interactable;		
		}

		public void OnLearnPressed()
		{
			LearnPressedEvent (this);
		}

		public void OnSkipPressed()
		{
			SkipPressedEvent (this);
		}
	}
}
