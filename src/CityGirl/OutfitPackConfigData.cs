/*
 * Describes an outfit pack from the "outfit_pack_config" table: which event type, dress code and
 * minimum level it fits, its pack type, and candidate item ids for each body slot. A caller is
 * expected to call HasViableSelection first and then SelectItems, which picks one random id per
 * slot for the pack type and writes them into itemsIds. Costs before and after discount and
 * resolved item info are stored alongside. Clone is shallow: the copy shares every list with the
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[Serializable]
	public class OutfitPackConfigData : IConfigData
	{
		public string id;
		public bool isLocal;
		public int index;
		public string eventType;
		public string dressCode;
		public int minLevel;
		public string packType;
		public int discount;
		public List<string> itemsFeet;
		public List<string> itemsTorso;
		public List<string> itemsLegs;
		public List<string> itemsBody;
		public List<string> itemsAccessory;

		/// <summary>
		/// Filled only by SelectItems; Clone does not copy it.
		/// </summary>
		public List<string> itemsIds;

		/// <summary>
		/// Resolved config entries for the pack's items, printed by ToLogString.
		/// </summary>
		public List<OutfitItemConfigData> itemsInfo;

		public List<CostData> costsBeforeDiscount;
		public List<CostData> costsAfterDiscount;

		public OutfitPackConfigData ()
		{
		}


		public string GetTableName ()
		{
			return "outfit_pack_config";
		}

		public string GetId ()
		{
			return id;
		}

		public bool IsLocal ()
		{
			return isLocal;
		}

		public string ToLogString ()
		{
			string str = "{ OutfitPack: [" + index + "] id=" + id + " eventType=" + eventType + " dressCode=" + dressCode + " minLevel=" + minLevel + " packType=" + packType +
				"\nitemsFeet:" + ((itemsFeet != null) ? itemsFeet.Aggregate (string.Empty, (text, next) => text + next + ",") : "no items\n") +
				"\nitemsTorso:" + ((itemsTorso != null) ? itemsTorso.Aggregate (string.Empty, (text, next) => text + next + ",") : "no items\n") +
				"\nitemsLegs:" + ((itemsLegs != null) ? itemsLegs.Aggregate (string.Empty, (text, next) => text + next + ",") : "no items\n") +
				"\nitemsBody:" + ((itemsBody != null) ? itemsBody.Aggregate (string.Empty, (text, next) => text + next + ",") : "no items\n") +
				"\nitemsAccessory:" + ((itemsAccessory != null) ? itemsAccessory.Aggregate (string.Empty, (text, next) => text + next + "\n") : "no items\n") + 
				"\nitemsInfo:" + ((itemsInfo != null) ? itemsInfo.Aggregate (string.Empty, (text, next) => text + next.ToLogString() + ",") : "no items\n") + 
				"\ncostsBeforeDiscount:" + ((costsBeforeDiscount != null) ? costsBeforeDiscount.Aggregate (string.Empty, (text, next) => text + next.ToString () + ",") : "no items\n") +
				"\ncostsAfterDiscount:" + ((costsAfterDiscount != null) ? costsAfterDiscount.Aggregate (string.Empty, (text, next) => text + next.ToString () + ",") : "no items\n") + "discount= " + discount + " }";

			return str;
		}

		public IConfigData Clone ()
		{
			OutfitPackConfigData outfitPackConfigData = new OutfitPackConfigData ();
			outfitPackConfigData.id = id;
			outfitPackConfigData.isLocal = isLocal;
			outfitPackConfigData.index = index;
			outfitPackConfigData.eventType = eventType;
			outfitPackConfigData.dressCode = dressCode;
			outfitPackConfigData.minLevel = minLevel;
			outfitPackConfigData.packType = packType;
			// Each list is assigned by reference, so adding to a list on the copy also changes the
			// source.
			outfitPackConfigData.itemsFeet = itemsFeet;
			outfitPackConfigData.itemsTorso = itemsTorso;
			outfitPackConfigData.itemsLegs = itemsLegs;
			outfitPackConfigData.itemsBody = itemsBody;
			outfitPackConfigData.itemsAccessory = itemsAccessory;
			outfitPackConfigData.itemsInfo = itemsInfo;
			outfitPackConfigData.costsBeforeDiscount = costsBeforeDiscount;
			outfitPackConfigData.costsAfterDiscount = costsAfterDiscount;
			outfitPackConfigData.discount = discount;
			return outfitPackConfigData;
		}

		//return true only if the parameters in the item matches a subset of the characters outfit state
		public bool MatchConditions(string eventTypeReq, string dressCodeReq, int levelReq)
		{
			// Event type and dress code must match exactly, and minLevel is inclusive: minLevel 3
			// matches levelReq 3 or higher.
			return eventType == eventTypeReq && dressCode == dressCodeReq && minLevel <= levelReq;
		}

		//return true if each item has at least 1 option
		public bool HasViableSelection()
		{
			// A TopAndBottom pack needs at least one feet, legs and torso candidate.
			if (packType == OutfitPack.TopAndBottom)
			{
				return itemsFeet.IsNullOrEmpty() == false && itemsLegs.IsNullOrEmpty() == false && itemsTorso.IsNullOrEmpty() == false;
			}

			if (packType == OutfitPack.Dress)
			{
				// A Dress pack needs at least one feet, body and accessory candidate.
				return itemsFeet.IsNullOrEmpty() == false && itemsBody.IsNullOrEmpty() == false && itemsAccessory.IsNullOrEmpty() == false;
			}

			// Any other pack type, including null, counts as not viable.
			return false;
		}

		// Assumes a viable selection
		public void SelectItems()
		{
			// A new list replaces any earlier selection, so repeated calls give a fresh pick.
			itemsIds = new List<string>();
			if (packType == OutfitPack.TopAndBottom)
			{
				// One random id per slot, in the order feet, legs, torso; FirstOrDefault yields
				// null for a slot with no pick.
				itemsIds.Add( itemsFeet.SelectRandom( 1 ).FirstOrDefault() );
				itemsIds.Add( itemsLegs.SelectRandom( 1 ).FirstOrDefault() );
				itemsIds.Add( itemsTorso.SelectRandom( 1 ).FirstOrDefault() );
			}
			if (packType == OutfitPack.Dress)
			{
				// For Dress the order is feet, body, accessory; any other pack type leaves
				// itemsIds empty.
				itemsIds.Add( itemsFeet.SelectRandom( 1 ).FirstOrDefault() );
				itemsIds.Add( itemsBody.SelectRandom( 1 ).FirstOrDefault() );
				itemsIds.Add( itemsAccessory.SelectRandom( 1 ).FirstOrDefault() );
			}
		}
	}
}
