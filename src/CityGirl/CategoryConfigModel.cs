/*
 * Serves filtered views of the loaded category configs: makeup, outfit, clothing, accessory and
 * tutorial body lists. Each result item passes through Clone, and most lists are sorted by index.
 * It also returns a category's color options and a random pick from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale;

namespace TabTale.CityGirl
{
	public class CategoryConfigModel : ConfigModel<CategoryConfigData> 
	{
        /// <summary>
        /// Shared by every instance, so all random color picks draw from one sequence.
        /// </summary>
        static Random random = new Random();

        #region public methods
		public IEnumerable<CategoryConfigData> GetMakeupConfigs()
		{
            return _configs.Where(c => c.IsMakeupCategory()).Select(c => c.Clone() as CategoryConfigData).OrderBy(c => c.index);
		}

        public IEnumerable<CategoryConfigData> GetOutfitConfigs()
        {
            // Unlike the clothing and accessory lists, this one keeps the stored order instead of
            // sorting by index.
            return _configs.Where(config => config.IsOutfitTarget()).Select(config => config.Clone() as CategoryConfigData);
        }

        public IEnumerable<CategoryConfigData> GetTutorialOutfitClothingConfigs()
        {
           return _configs.Where(config => config.id == CategoryId.Body.ToString()).Select(config => config.Clone() as CategoryConfigData);
        }

        public IEnumerable<CategoryConfigData> GetOutfitClothingConfigs()
        {
            return _configs.Where(config => config.IsClothingCategory()).Select(config => config.Clone() as CategoryConfigData).OrderBy(config => config.index);
        }

        public IEnumerable<CategoryConfigData> GetOutfitAccessoryConfigs()
        {
            return _configs.Where(config => config.IsAccessoryCategory()).Select(config => config.Clone() as CategoryConfigData).OrderBy(config => config.index);
        }

        /// <summary>
        /// Never returns null: a missing config or missing colorOptions gives an empty list, so
        /// callers can rely on Count.
        /// </summary>
        public ICollection<string> GetColorsOfCategory(string id)
        {
            var config = GetConfig(id, true);

            if (config != null && config.colorOptions != null)
            {
                return config.colorOptions.ToList();
            }
            else
            {
                List<string> emptyList = new List<string>();
                return emptyList;
            }
        }

        // Return the 6-digit color hex code
        public string GetRandomColorOfCategory(string categoryId)
        {
            var colors = GetColorsOfCategory (categoryId);
            if (colors.Count == 0)
            {
                // The fallback when the category has no colors.
                return "000000";
            }

            // Next(1, Count + 1) yields 1..Count, and subtracting one gives a valid index; with 3
            // colors it picks index 0, 1 or 2.
            return colors.ElementAt (random.Next (1, colors.Count() + 1) - 1);
        }
        #endregion
	}
}
