/*
 * Serializable configuration record for one clothing or makeup category. Static lookups sort
 * category ids into groups and turn them into English display text. The static lists drive the
 * membership checks (makeup, outfit, clothing, accessory, single or pair, targets), and the
 * instance checks apply the same lists to the record's own id. ParseName maps an id to a noun.
 * ParsePlural and ParseArticle build on ParseName and IsSingle to choose plural forms and "a" or
 * "an".
 */
using System;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
    [Serializable]
    public class CategoryConfigData : IConfigData
    {
        /// <summary>
        /// These lists are static and shared by every instance; membership is tested with Contains,
        /// which compares whole strings exactly and case-sensitively.
        /// </summary>
        public static ICollection<string> makeupCategories = new List<string>
        {
            "EyeShade",
            "Hair",
            "Lips",
            "Nails",
            "Skin",
        };
        /// <summary>
        /// Skin is a makeup category but sits in the unrated list; the rated and unrated lists
        /// together make up the five makeup categories.
        /// </summary>
        public static ICollection<string> makeupRatedCategories = new List<string>
        {
            "EyeShade",
            "Hair",
            "Lips",
            "Nails",
        };
        public static ICollection<string> makeupUnRatedCategories = new List<string>
        {
            "Skin",
        };
		/// <summary>
		/// The outfit categories are the clothing list plus the accessory list below.
		/// </summary>
		public static ICollection<string> outfitCategories = new List<string>
		{
			"Feet",
			"Legs",
            "Skirt",
			"Torso",
			"Body",
			"Eyewear",
			"Necklace",
            "Earings",
			"Purse",
            "Bracelet",
        };
        public static ICollection<string> clothingCategories = new List<string>
        {
            "Feet",
            "Legs",
            "Skirt",
            "Torso",
            "Body",
        };
        public static ICollection<string> accessoryCategories = new List<string>
        {
            "Eyewear",
            "Necklace",
            "Earings",
            "Purse",
            "Bracelet",
        };
        /// <summary>
        /// The single and pair lists split the ten outfit categories between them (six single, four
        /// pair); GetPairOrSingle reports anything not in the single list, makeup ids included, as
        /// "Pair".
        /// </summary>
        public static ICollection<string> singleCategories = new List<string>
        {
            "Necklace",
            "Purse",
            "Bracelet",
            "Skirt",
            "Torso",
            "Body",
        };
        public static ICollection<string> pairCategories = new List<string>
        {
            "Eyewear",
            "Earings",
            "Feet",
            "Legs",
        };

        /// <summary>
        /// simpleTargets is the outfit list without Legs, Skirt, Torso and Body.
        /// </summary>
        public static ICollection<string> simpleTargets = new List<string>
        {
            "Feet",
            "Eyewear",
            "Necklace",
            "Earings",
            "Purse",
            "Bracelet",
        };

        /// <summary>
        /// outfitTargets is the outfit list without Skirt.
        /// </summary>
        public static ICollection<string> outfitTargets = new List<string>
        {
            "Feet",
            "Legs",
            "Torso",
            "Body",
            "Eyewear",
            "Necklace",
            "Earings",
            "Purse",
            "Bracelet",
        };
		
        public string id;
        public bool isLocal;
        public int index;
        public string name;
        public RestrictionData[] restrictions;
        public string[] colorOptions;
        public string resourcePath;

        /// <summary>
        ///     Zero-args constructor for JSON de-serialization.
        /// </summary>
        public CategoryConfigData()
        {
            // 4 jsonutility
        }

        public string GetTableName()
        {
            return "category_config";
        }
        public string GetId()
        {
            return id;
        }
        public bool IsLocal()
        {
            return isLocal;
        }
        public string ToLogString()
        {            
            // "none" is kept for a null or empty array; otherwise the entries are joined with a
            // trailing space, so colors {red, blue} log as "colors=(red blue )".
            var restrictionText = "none";
            var colorText = "none";
            if (restrictions != null)
            {
                if (restrictions.Length > 0)
                {
                    restrictionText = "";
                    foreach (var restriction in restrictions)
                    {
                        restrictionText += restriction + " ";
                    }
                }
            }
            if (colorOptions != null)
            {
                if (colorOptions.Length > 0)
                {
                    colorText = "";
                    foreach (var color in colorOptions)
                    {
                        colorText += color + " ";
                    }
                }
            }
            return "{" + String.Format(" Category: [{0}] \"{1}\" (id={2}) restrictions=({3}) colors=({4}) resourcePath=\"{5}\"", index, name, id, restrictionText, colorText, resourcePath) + "}";
        }
        public IConfigData Clone()
        {
            CategoryConfigData data = new CategoryConfigData();
            data.id = id;
            data.isLocal = isLocal;
            data.index = index;
            data.name = name;
            // The arrays are assigned by reference, so the copy and the original share the same
            // restrictions and colorOptions arrays, unlike the list cloning in
            // BuildingConfigData.Clone.
            data.restrictions = restrictions;
            data.colorOptions = colorOptions;
            data.resourcePath = resourcePath;
            return data;
        }
		public static bool IsMakeupCategory(string categoryId)
		{
			return makeupCategories.Contains( categoryId );
		}
		public static bool IsOutfitCategory(string categoryId)
		{
			return outfitCategories.Contains( categoryId );
		}
        public static bool IsClothingCategory( string categoryId )
        {
            return clothingCategories.Contains( categoryId );
        }
        public static bool IsOutfitTarget( string target )
        {
            return outfitTargets.Contains( target );
        }
        public static string GetPairOrSingle( string category )
        {
            return ( singleCategories.Contains( category ) ) ? "Single" : "Pair";
        }
        public bool IsMakeupCategory()
        {
            return makeupCategories.Contains( id );
        }
        public bool IsOutfitTarget()
        {
            return outfitCategories.Contains( id );
        }
        public bool IsClothingCategory()
        {
            return clothingCategories.Contains( id );
        }
        public bool IsAccessoryCategory()
        {
            return accessoryCategories.Contains( id );
        }
        /// <summary>
        /// IsSingle lower-cases its argument and hard-codes the four pair categories. It is
        /// therefore case-insensitive, unlike the Contains checks, and it reports every other id as
        /// single, makeup ids included. A null category throws on ToLower.
        /// </summary>
        public static bool IsSingle(string category)
        {
            string lcCat = category.ToLower();
            if (lcCat == "feet" || lcCat == "legs" || lcCat == "eyewear" || lcCat == "earings")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the lowercase vowels a, e, i, o and u give "an", and uppercase letters count as
        /// consonants. Pair categories get no article; for example, ("Body", 'd') gives "a " and
        /// ("Eyewear", 'g') gives "".
        /// </summary>
        public static string ParseArticle(string category, char nextChar)
        {
            bool vowel = false;
            switch (nextChar)
            {
                case 'a':
                case 'e':
                case 'i':
                case 'o':
                case 'u':
                    vowel = true;
                    break;
            }
            if (IsSingle(category))
            {
                if (vowel)
                {
                    return "an ";
                }
                else
                {
                    return "a ";
                }
            }
            else
            {
                return String.Empty;
            }
        }
        /// <summary>
        /// Pair categories keep their already-plural name at any count, so ("Feet", 3) gives
        /// "shoes". Single categories add "s" for any count other than 1, zero included, so
        /// ("Torso", 2) gives "shirts". Body is special-cased, so ("Body", 2) gives "dresses".
        /// </summary>
        public static string ParsePlural(string category, int count)
        {
            if (count == 1)
            {
                return ParseName(category);
            }
            if (!IsSingle(category))
            {
                return ParseName(category);
            }
            string lcCat = category.ToLower();
            if (lcCat == "body")
            {
                return "dresses";
            }
            return ParseName(category) + "s";
        }
        /// <summary>
        /// Known ids map to display nouns, matched case-insensitively; any other id comes back
        /// lower-cased, so "Skirt" gives "skirt" and "Skin" gives "skin".
        /// </summary>
        public static string ParseName(string category)
        {
            string lcCat = category.ToLower();
            if (lcCat == "body")
            {
                return "dress";
            }
            if (lcCat == "legs")
            {
                return "pants";
            }
            if (lcCat == "torso")
            {
                return "shirt";
            }
            if (lcCat == "feet")
            {
                return "shoes";
            }
            if (lcCat == "purse")
            {
                return "bag";
            }
            if (lcCat == "earings")
            {
                return "earrings";
            }
            if (lcCat == "eyewear")
            {
                return "glasses";
            }
            if (lcCat == "nails")
            {
                return "nail polish";
            }
            if (lcCat == "eyeshade")
            {
                return "eyeshadow";
            }
            if (lcCat == "lips")
            {
                return "lipstick";
            }
            if (lcCat == "hair")
            {
                return "hair style";
            }
            return lcCat;
        }
    }
}
