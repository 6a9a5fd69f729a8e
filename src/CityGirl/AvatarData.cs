/*
 * Holds one player's avatar state (an id, outfit items and makeup items) and orders avatars by id,
 * then outfit, then makeup. SetData builds new state objects from the given lists. CompareTo
 * chains three comparisons, each stopping at the first difference. GetAssetPaths gathers the asset
 * paths that the outfit and hair items point to.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TabTale.Data;

namespace TabTale.CityGirl
{
	public class AvatarData : System.IComparable<AvatarData>
	{
		public string PlayerId;
		public OutfitStateData Outfit;
		public MakeupStateData Customization;
		public PlayerStateData playerState;

		public AvatarData ()
		{
		}

		/// <summary>
		/// Copies the list elements into newly created state objects, so adding to or removing from
		/// the passed lists later does not change this avatar; playerState is not set here.
		/// </summary>
		public void SetData(string id, List<MakeupItemData> makeupItems, List<OutfitItemData> outfitItems)
		{
			PlayerId = id;
			OutfitStateData outfit = new OutfitStateData();
			foreach (var item in outfitItems)
			{
				outfit.items.Add(item);
			}
			Outfit = outfit;

			MakeupStateData makeup = new MakeupStateData();
			foreach (var item in makeupItems)
			{
				makeup.items.Add(item);
			}
			Customization = makeup;
		}

		/// <summary>
		/// Player id decides first, so "a1" sorts before "b2" whatever they wear; outfit and then
		/// makeup only break ties.
		/// </summary>
		public int CompareTo(AvatarData other) {
			int result = PlayerId.CompareTo(other.PlayerId);
			if (result != 0)
				return result;
			result = CompareOutfit(Outfit, other.Outfit);
			if (result != 0)
				return result;
			return CompareCustomization(Customization, other.Customization);
		}

		/// <summary>
		/// A shorter list sorts first whatever its ids, so 2 items precede 3; lists of equal length
		/// are compared item by item on id, returning the first non-zero result.
		/// </summary>
		private static int CompareOutfit(OutfitStateData a, OutfitStateData b) {
			if (a.items.Count > b.items.Count)
				return 1;
			if (a.items.Count < b.items.Count)
				return -1;
			int result = 0;
			for (int i = 0; i < a.items.Count && result == 0; ++i) {				
				result = string.Compare(a.items[i].id, b.items[i].id);
				if (result != 0)
					return result;
			}
			return 0;
		}

		/// <summary>
		/// Same length rule as outfits, but each pair is compared by id and then by color, so the
		/// same item in two colors still compares as different.
		/// </summary>
		private static int CompareCustomization(MakeupStateData a, MakeupStateData b) {
			if (a.items.Count > b.items.Count)
				return 1;
			if (a.items.Count < b.items.Count)
				return -1;
			int result = 0;
			for (int i = 0; i < a.items.Count && result == 0; ++i) {				
				result = CompareItems(a.items[i], b.items[i]);
			}
			return result;
		}

		private static int CompareItems(MakeupItemData a, MakeupItemData b) {
			int result = string.Compare(a.id, b.id);
			if (result != 0)
				return result;
			return string.Compare(a.color, b.color);
		}


		/// <summary>
		/// Outfit items contribute the asset of each non-null item that has a config. Makeup
		/// contributes only items targeting "Hair", and drops null or empty assets; the outfit
		/// assets get no such check.
		/// </summary>
		public IEnumerable<string> GetAssetPaths() {
			return Outfit.items
					.Where(i => i != null)
					.Where(i => i.GetConfig() != null)
					.Select(oi => oi.GetConfig().itemProperty.asset)
					.Concat(Customization.items
						.Where(mi => mi.IsOfTarget("Hair"))
						.Select(mi => mi.GetConfig().itemProperty.asset)
						.Where(s => {
							return s != null && s != string.Empty;
						}));
		}

	}
}
