/*
 * Holds one party's settings and guest list, and derives counts and outcomes from them. Guests
 * enter through AddGuest or AddOwner. The randomGuests count stands for unnamed invitees: while it
 * is above zero, AddGuest refuses named guests and GetNumInvited reports the full cap. Reset and
 * the ResetX methods clear the chosen fields. The guest-list clear also zeroes randomGuests.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[Serializable]
	public class PartyData 
	{	
		public PartyData()
		{
			// With a cap of 0 and an empty list, AddGuest fails at once because the count already
			// equals the cap.
			maxInvites = 0;
		}		
		
		public PartyData(int maxInvites)
		{
			this.maxInvites = maxInvites;
		}		
		
		public string GetId()
		{
			return id;
		}
		
		public int GetMaxInvites()
		{
			return maxInvites;
		}
		
		public void SetMaxInvites(int invites)
		{
			maxInvites = invites;
		}

		public string ToLogString()
		{
			// Concatenates every guest's ToString, each followed by ", ", so a non-empty list ends
			// with a trailing separator.
			return "{ Party: OwnerID=" + ownerId + "OwnerName=\"" + ownerName +
			       "\") theme=\"" + theme + "\" catering=\"" + catering + "\" dressCode=\"" + dressCode + "\" due-date=" + dueDate +
			       "\nguests= [" + guests.Aggregate(string.Empty, (text, next) => text + next.ToString() + ", ") + "] }";	
		}	

		public void Reset()
		{		
			ResetThemes();
			ResetCatering();
			ResetGuests();
			ResetDressCode();
		}
		
		public void ResetThemes()
		{
			theme = string.Empty;
		}

		public void ResetCatering()
		{
			catering = string.Empty;
		}
		
		public void ResetDressCode()
		{
			dressCode = string.Empty;
		}

		public bool AreRandomGuestsInvited()
		{
			// Becomes true after InviteRandomGuests runs with fewer guests than the cap.
			return randomGuests > 0;
		}

		public bool IsGuestInvited(string guestId)
		{
			var invitedGuest = guests.FirstOrDefault(guest => guest.guestId == guestId);
				
			return invitedGuest != null;	
		}
		
		public bool IsOwner(string guestId)
		{
			var foundGuest = guests.FirstOrDefault(guest => guest.guestId == guestId);

			// Reads the type of the first guest with this id; no null check is made before the
			// read.
			return foundGuest.guestType == PartyGuestData.GuestType.Owner;	
		}

		public bool RemoveGuest(string guestId)
		{
			// Removes only the first guest with this id; the bool comes from List.Remove.
			var removedGuest = guests.FirstOrDefault(guest => guest.guestId == guestId);

			return guests.Remove(removedGuest);		
		}

		public bool AddGuest(string friendId, int level, int followers, string name, PartyGuestData.GuestType guestType)
		{
			// The equality test is the only cap check, so adding stops once the count reaches
			// maxInvites.
			if(randomGuests > 0 || guests.Count == maxInvites)
			{
				return false;
			}

			var guest = new PartyGuestData();
			guest.guestId = friendId;
			guest.name = name;
			guest.level = level;
			guest.guestType = guestType;
			guest.followers = followers;
			guest.outfitItems = new List<OutfitItemData>();
			guests.Add(guest);
			return true;
		}

		public bool AddOwner(int level, int followers, string name, List<OutfitItemData> outfit, List<MakeupItemData> makeup)
		{
			var guest = new PartyGuestData();
			guest.guestId = this.ownerId;
			guest.name = name;
			guest.level = level;
			guest.followers = followers;
			// The owner starts as Accepted, so the owner is counted by GetNumAttending without any
			// response.
			guest.invitationStatus = PartyGuestData.InvitationStatus.Accepted;
			guest.outfitItems = outfit;
			guest.makeupItems = makeup;
			guests.Add(guest);
			return true;			
		}	
		
		public void ResetGuests()
		{
			guests.Clear();
			randomGuests = 0;
		}

		public PartyGuestData GetOwner()
		{
			return guests.FirstOrDefault(guest => guest.guestType == PartyGuestData.GuestType.Owner);
		}

		public List<PartyGuestData> GetGuestsWithoutOwner()
		{
			return guests.Where(guest => guest.guestType != PartyGuestData.GuestType.Owner).ToList();
		}

		public void InviteRandomGuests()
		{
			// Fills the remaining slots, for example a cap of 5 with 2 guests gives 3.
			randomGuests = maxInvites - guests.Count;
		}

		public void UninviteRandomGuests()
		{
			randomGuests = 0;
		}

		public int GetNumInvited()
		{
			// Once random guests are in play, the full cap counts as invited, for example 5 rather
			// than 2.
			return randomGuests > 0 ? maxInvites : guests.Count;
		}

		public int GetNumAttending()
		{
			return guests.Count(guest => guest.invitationStatus == PartyGuestData.InvitationStatus.Accepted ||
			                guest.invitationStatus == PartyGuestData.InvitationStatus.Attended);
		}

		public bool NoOneCame()
		{
			// True when fewer than two are attending, such as only the accepted owner, with no
			// random guests, or when no guest has the Owner type.
			return (GetNumAttending() < 2 && !AreRandomGuestsInvited()) || 
				!guests.Any(x => x.guestType == PartyGuestData.GuestType.Owner);
		}

		public void SetStyleRanks()
		{
			// Only accepted or attended guests are ranked, highest style score first; other guests
			// keep their previous styleRank.
			var sortedGuests = guests.Where(guest => guest.IsAcceptedOrAttended()).OrderByDescending(guest => guest.GetStyleScore()).ToList();
			var i = 1;
			foreach (var sortedGuest in sortedGuests)
			{
				// Ranks are written by id to the first matching entry in guests, starting at 1.
				guests.First(guest => guest.guestId == sortedGuest.guestId).styleRank = i++;
			}
		}

		public string id = string.Empty;
		public string ownerId;
		public string ownerName;
		public string type;
		public string location;
		public string theme;
		public string catering;
		public string dressCode;
		public List<PartyGuestData> guests = new List<PartyGuestData>();
		public int randomGuests;
		private int maxInvites;
		public string dueDate;
	}	
}
