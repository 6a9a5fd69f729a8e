/*
 * Holds a player's owned outfit item: id, its own copy of the item property, quantity and usage
 * history. It is marked obsolete in favour of InventoryItemData. Equality and hashing use only id,
 * so two entries with the same id match in sets and dictionaries even when their quantities
 * differ.
 */
using System;
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl
{
	[Serializable]
    [Obsolete("Use InventoryItemData instead")]
	public class OutfitStateItemData
	{
		public string id;
		public ItemPropertyData itemProperty;
		public int quantity;
		public int useCount;
		public int purchaseAtLevel;
		public string lastUsed = string.Empty;
		public bool usedYesterday;

		public OutfitStateItemData ()
		{
		}

		/// <summary>
		/// Builds new inventory state from a config item: usage is reset and the property is cloned
		/// so the state does not share it with the config.
		/// </summary>
		public OutfitStateItemData (OutfitItemConfigData outfitItem, int itemQuantity, int itemPurchaseAtLevel = 0)
		{
			id = outfitItem.id;
			quantity = itemQuantity;
			useCount = 0;
			purchaseAtLevel = itemPurchaseAtLevel;
			lastUsed = string.Empty;
			usedYesterday = false;
			itemProperty = outfitItem.itemProperty.Clone();
		}

		public string ToLogString()
		{
			return "{id=\"" + id + "\" quantity=" + quantity + "useCount=" + useCount + " purchaseAtLevel=" + purchaseAtLevel + " lastUsed=" + lastUsed + " usedYesterday=" 
				+ usedYesterday + " itemProperty=" + itemProperty.ToLogString() + "}";
		}

		/// <summary>
		/// Compares ids only; a non-OutfitStateItemData or null argument gives false.
		/// </summary>
		public override bool Equals (object obj)
		{
			OutfitStateItemData outfitItem = obj as OutfitStateItemData;
			if (outfitItem == null)
			{
				return false;
			}
			
			return outfitItem.id == id;
		}
		
		/// <summary>
		/// Matches Equals by hashing id alone; id must be non-null.
		/// </summary>
		public override int GetHashCode ()
		{
			return id.GetHashCode ();
		}

		/// <summary>
		/// Deep copy: the item property is cloned as well, so it must be non-null.
		/// </summary>
		public OutfitStateItemData Clone()
		{
			OutfitStateItemData newOutfitItem = new OutfitStateItemData();
			newOutfitItem.id = id;
			newOutfitItem.quantity = quantity;
			newOutfitItem.useCount = useCount;
			newOutfitItem.purchaseAtLevel = purchaseAtLevel;
			newOutfitItem.lastUsed = lastUsed;
			newOutfitItem.usedYesterday = usedYesterday;
			newOutfitItem.itemProperty = itemProperty.Clone();
			return newOutfitItem;
		}

		public bool IsOfCategory (string categoryId)
		{
			return itemProperty.categoryId == categoryId;
		}
	}
}
