/*
 * Pairs an outfit item's id with its per-player usage state (use count, purchase level, last use,
 * yesterday flag) and holds weighting factors and a score to fill in later. The state constructor
 * copies only the id and usage values, so config must be set separately before ToLogString, which
 * dereferences it.
 */
using System;

namespace TabTale.CityGirl
{
	[Serializable]
	public class OutfitItemStyleData
	{
		public string id;
		public OutfitItemConfigData config;
		public int useCount;
		public int purchaseAtLevel;
		public string lastUsed = string.Empty;
		public bool usedYeserday;

		/// <summary>
		/// All three factors start at 1, so a factor that is never set leaves its weighting
		/// unchanged.
		/// </summary>
		public float overuseFactor = 1f;
		public float newFactor = 1f;
		public float yesterdayFactor = 1f;
		
		public float score;

		public OutfitItemStyleData ()
		{
		}

		/// <summary>
		/// Copies the id from the config and usage values from the state object; the config
		/// reference is not stored here.
		/// </summary>
		public OutfitItemStyleData (OutfitItemConfigData configData, OutfitStateItemData itemStateData)
		{
			id = configData.id;
			useCount = itemStateData.useCount;
			purchaseAtLevel = itemStateData.purchaseAtLevel;
			lastUsed = itemStateData.lastUsed;
			usedYeserday = itemStateData.usedYesterday;
		}

		public string ToLogString()
		{
			return "{id=\"" + id + "\"  useCount=" + useCount + " purchaseAtLevel=" + purchaseAtLevel + " lastUsed=" + lastUsed + " usedYeserday=" + usedYeserday + " config:\n" + config.ToLogString() + "}";
		}

		/// <summary>
		/// Hash comes from id alone, so id must be non-null.
		/// </summary>
		public override int GetHashCode ()
		{
			return id.GetHashCode();
		}

		/// <summary>
		/// Copies only id and usage fields; config stays null, the factors return to 1 and score
		/// returns to 0.
		/// </summary>
		public OutfitItemStyleData Clone()
		{
            OutfitItemStyleData newOutfitItem = new OutfitItemStyleData();
            newOutfitItem.id = id;
            newOutfitItem.useCount = useCount;
            newOutfitItem.purchaseAtLevel = purchaseAtLevel;
            newOutfitItem.lastUsed = lastUsed;
            newOutfitItem.usedYeserday = usedYeserday;
			return newOutfitItem;
		}

		public bool IsOfCategory (string categoryId)
		{
			return config.id == categoryId;
		}
	}
}
