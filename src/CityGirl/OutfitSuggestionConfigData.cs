/*
 * Describes an outfit suggestion from the "outfit_suggestion_config" table: what triggers it,
 * suggested item ids, themes and a discount. Resolved item info and costs before and after
 * discount can be attached, and ToLogString prints the cost section only when itemsInfo is set.
 * Clone copies only the configured fields and shares the arrays.
 */
using System;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
	[Serializable]
	public class OutfitSuggestionConfigData : IConfigData
	{
		public string id;
		public bool isLocal;
		public int index;
		public string trigger;
		public string suggestionFor = string.Empty;
		public string[] items;
		public string[] themes;
		public int discount;
		public List<OutfitItemConfigData> itemsInfo;
		public List<CostData> costsBeforeDiscount;
		public List<CostData> costsAfterDiscount;

		public OutfitSuggestionConfigData ()
		{
		}

		public string GetTableName()
		{
			return "outfit_suggestion_config";
		}

		public string GetId ()
		{
			return id;
		}

		public bool IsLocal ()
		{
			return isLocal;
		}

		public string ToLogString()
		{
			// Built piece by piece because the item, theme and cost sections each print "none"
			// when null or empty.
			string str = "{ OutfitSuggestion: [" + index + "] id=\"" + id + "\" trigger=\"" + trigger + "\"  itemIds=(";
			if (items == null || items.Length == 0)
			{
				str += "none";
			}
			else
			{
                foreach(string itemId in items)
                    str += itemId + " ";
			}
														   
			str += ") themes=(";
			if (themes == null || themes.Length == 0)
			{
				str += "none";
			}
			else
			{
                foreach(string theme in themes)
                    str += theme.ToString() + " ";
			}
			str += ") discount=" + discount + "%";
			// Costs and suggestionFor appear only once itemsInfo has been filled in.
			if (itemsInfo != null)
			{
				str += " suggestion for " + suggestionFor + " beforeDiscount=(";
				if (costsBeforeDiscount == null || costsBeforeDiscount.Count == 0)
				{
					str += "none";
				}
				else
				{
					foreach (CostData cost in costsBeforeDiscount)
						str += cost.ToString() + " ";
				}
				str += ") afterDiscount=(";
				if (costsAfterDiscount == null || costsAfterDiscount.Count == 0)
				{
					str += "none";
				}
				else
				{
					foreach (CostData cost in costsAfterDiscount)
						str += cost.ToString() + " ";
				}
				str += ")";
			}
			str += " }";
			return str;
		}

		/// <summary>
		/// Copies id, isLocal, index, trigger, items, themes and discount only; suggestionFor
		/// returns to empty and itemsInfo and the cost lists stay null in the copy.
		/// </summary>
		public IConfigData Clone()
		{
			OutfitSuggestionConfigData newOutfitSuggestionConfigData = new OutfitSuggestionConfigData();
			newOutfitSuggestionConfigData.id = id;
			newOutfitSuggestionConfigData.isLocal = isLocal;
			newOutfitSuggestionConfigData.index = index;
			newOutfitSuggestionConfigData.trigger = trigger;
			// The arrays are assigned by reference, so the copy and the source share the same
			// items and themes.
			newOutfitSuggestionConfigData.items = items;
			newOutfitSuggestionConfigData.themes = themes;
			newOutfitSuggestionConfigData.discount = discount;
			return newOutfitSuggestionConfigData;
		}
	}
}
