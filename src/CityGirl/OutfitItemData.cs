using System;
using System.Collections.Generic;
using System.Linq;
using TabTale;

namespace TabTale.CityGirl
{
	[Serializable]
	public class OutfitItemData 
	{
		public string id;
		OutfitItemConfigData config;
		
		public OutfitItemData() {}

		public OutfitItemData(OutfitItemConfigData conf)
		{
			if(conf != null)
				id = conf.id;
			
			config = conf;
		}

		/// <summary>
		/// Copies only the id; the config stays null until SetConfig is called, so config-based
		/// checks would fail before then.
		/// </summary>
		public OutfitItemData(OutfitStateItemData oldData)
		{
			id = oldData.id;
		}
		
		public void SetConfig(OutfitItemConfigData conf)
		{
			config = conf;
		}
		
		public OutfitItemConfigData GetConfig()
		{
			return config;
		}

		public string ToLogString()
		{
			return "{id=\"" + id+ "\" : config="+(config != null ? config.ToLogString() : "null")+"}";
		}
		
        /// <summary>
        /// Equality and hashing use only the id, so two items with different configs but the same
        /// id count as duplicates in sets and lists.
        /// </summary>
        public override bool Equals(Object obj)
		{
			OutfitItemData other = obj as OutfitItemData;

			if (other == null)
				return false;

			return (other.id == id);
		}

		public override int GetHashCode()
		{
			// Throws when id is null, as it is after the parameterless constructor or a null
			// config.
			return id.GetHashCode();
		}
		public OutfitItemData Clone()
		{
			OutfitItemData itemData = new OutfitItemData();
			itemData.id = id;
			// The config reference is shared with the clone, not copied.
			itemData.config = config;
			return itemData;
		}

		// Check if this item is in a certain category on its config
		public bool IsOfCategory(string categoryId)
		{
			// All config-based checks below assume a config is set; with none they throw instead
			// of returning false.
			return config.itemProperty.categoryId == categoryId;
		}

		// Check if this item is in a certain category on its config (both lower case)
		public bool IsOfCategoryLower(string categoryId)
		{
			return config.itemProperty.categoryId.ToLower() == categoryId.ToLower();
		}
		
		// Check if this item is of a specific target(Face, Torso, Head, ect) based on its config
		public bool IsOfTarget(string targetId)
		{
			return config.itemProperty.target == targetId;
		}

		// Check if this item is of a specific target(Face, Torso, Head, ect, both lower case)  based on its config
		public bool IsOfTargetLower(string targetId)
		{
			return config.itemProperty.target.ToLower() == targetId.ToLower();
		}
		


		public bool IsOfDressCode(string dressCode)
		{
			// "FreeStyle" matches every item without looking at tags, and is case-sensitive.
			return (dressCode == "FreeStyle" || config.itemProperty.tags.Contains(dressCode));
		}

		public bool IsClothingCategory()
		{
			return CategoryConfigData.IsClothingCategory(config.itemProperty.categoryId);
		}

		public bool InterfereWithTarget(string target)
		{
			return config.itemProperty.interfereWithTargets.Contains(target);
		}
		
		public bool ContainsTags(List<string> checkTags)
		{
			return config.itemProperty.ContainsTags(checkTags);
		}
	}
}
