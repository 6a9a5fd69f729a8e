/*
 * Describes how an item looks and where it goes: category, target, hex color, asset name,
 * interfering targets and a comma-separated tag string. Equality depends only on category, asset
 * and, in most cases, color, and GetHashCode uses the same category and asset pair so equal items
 * fall into the same hash bucket. The thumbnail helpers and GetAssetNames derive the two asset
 * names to load. The tag checks split the tag string on commas each time they run.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
	[System.Serializable]
	public class ItemPropertyData
	{
		public string categoryId = string.Empty;
		public string target = string.Empty;
		public string color = string.Empty;
		public string asset = string.Empty;
		public string interfereWithTargets = string.Empty;
		public string tags = string.Empty;


		public string ToLogString() {
			string ret = "{categoryId=\""+categoryId+"\" target=\""+target+"\" color=\""+color+"\" asset=\""+asset+"\" interfereWithTargets=\""+interfereWithTargets+"\"  tags=(";
			ret += tags + ")}";
			return ret;
		}

		public override bool Equals(object obj)
		{
			var data = obj as ItemPropertyData;
			
			if (data == null)
			{
				return false;
			}

			// Category and asset must both match. Color is then skipped when
			// CategoryConfigData.IsOutfitTarget accepts this item's own target, or when the
			// category is "Hair". Otherwise ColorUtils.Compare decides.
			return data.categoryId == categoryId && data.asset == asset && ( CategoryConfigData.IsOutfitTarget(target) || categoryId == "Hair" || ColorUtils.Compare( data.color, color) ); 
		}

		/// <summary>
		/// Unlike the override, this overload ignores target and category; color is skipped only
		/// when ignoreColor is true.
		/// </summary>
		public bool Equals(object obj, bool ignoreColor)
		{
			var data = obj as ItemPropertyData;
			
			if (data == null)
			{
				return false;
			}
			
			return data.categoryId == categoryId && data.asset == asset && ( ignoreColor || ColorUtils.Compare( data.color, color) ); 
		}
		
		public override int GetHashCode()
		{
			// Color is left out on purpose, because Equals may treat items with different colors
			// as equal. Nulls count as empty strings, so "Top" with a null asset hashes like
			// "Top|".
			return ((categoryId ?? string.Empty) + "|" + (asset ?? string.Empty)).GetHashCode();
		}

		public ItemPropertyData Clone()
		{
			ItemPropertyData newItemProperty = new ItemPropertyData();

			newItemProperty.target = target;
			newItemProperty.categoryId = categoryId;
			newItemProperty.color = color;
			newItemProperty.asset = asset;
			newItemProperty.interfereWithTargets = interfereWithTargets;
			newItemProperty.tags = tags;

			return newItemProperty;
		}

		public Color GetRgb()
		{
			return ColorUtils.HexToColor(color);
		}

		public static string GetAssetThumb(string name)
		{
			// Appends "_thumb", so the asset "dress01" maps to "dress01_thumb".
			return name + "_thumb";
		}

        public string GetAssetThumb()
        {
            return GetAssetThumb(asset);
        }
			
		/// <summary>
		/// Yields the thumbnail name first and then the asset itself, both typed as GameObject.
		/// </summary>
		public IEnumerable<Tuple<string, Type>> GetAssetNames()
		{
			yield return new Tuple<string, Type>(GetAssetThumb(),	typeof(GameObject));
			yield return new Tuple<string, Type>(asset,				typeof(GameObject));
		}

		public bool ContainsTags(List<string> checkTags)
		{
			// Tags are matched exactly after a plain comma split with no trimming, so "Casual,
			// Summer" yields " Summer" and does not match "Summer". An empty checkTags list
			// returns true.
			List<string> tagsList = tags.Split(',').ToList();
			foreach(var tag in checkTags)
			{
				if (!tagsList.Contains(tag))
				{
					return false;
				}
			}
			return true;
	}

		public bool ContainsTag(string checkTag)
		{
			// An empty tag string splits into one empty entry, so ContainsTag("") is then true.
			List<string> tagsList = tags.Split(',').ToList();
			return tagsList.Contains (checkTag);
		}
	}
}
