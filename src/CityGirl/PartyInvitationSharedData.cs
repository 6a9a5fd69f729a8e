/*
 * Stores one party invitation as seen from a single guest entry, in the party_invitation_shared
 * table and keyed by id. Party details are plain strings. The attached guest entry decides whether
 * this is the player's own party and what stage the invitation has reached. Clone gives a copy of
 * the record that still shares that guest entry.
 */
using System;
using TabTale;

namespace TabTale.CityGirl
{
    /// <summary>
    /// This data class holds party shared data
    /// </summary>
    [Serializable]
    public class PartyInvitationSharedData : ISharedData
    {
        public string id;
        public string ownerId;
        public string ownerName;
        public string theme;
        public string catering;
        public string dressCode;
        public string dueDate;
        public PartyGuestData guestData;
        public bool isDisplayed = false;
        public string lastUpdate;

        public string GetTableName()
        {
            return "party_invitation_shared";
        }

        public string GetId()
        {
            return id;
        }

        public string ToLogString()
        {
            string str = "{ PartyInvitation: Party: id=" + id + " [OwnerId=\"" + ownerId + "\" OwnerName=\"" + ownerName + "\" theme=\"" + theme + "\" catering=\"" + catering +
                  "\" dressCode=\"" + dressCode + "\" DueDate=" + dueDate + "], " + ((guestData != null) ? guestData.ToString() : "GuestData not set yet") + 
                  " lastUpdate=" + lastUpdate + " isDiasplayed=" + isDisplayed + "}";
            return str;
        }

        /// <summary>
        /// This check and the three status checks below read guestData directly, so it must be set
        /// before they are called. Only ToLogString handles a null value.
        /// </summary>
        public bool IsMyParty()
        {
            return (guestData.guestType == PartyGuestData.GuestType.Owner);
        }

        public  bool IsPending()
        {
            return (guestData.invitationStatus == PartyGuestData.InvitationStatus.Pending);
        }

        public bool IsAccepted()
        {
            return (guestData.invitationStatus == PartyGuestData.InvitationStatus.Accepted);
        }

        public bool DidAttend()
        {
            return (guestData.invitationStatus == PartyGuestData.InvitationStatus.Attended);
        }
        
        /// <summary>
        /// Strings are immutable, so copying them is enough. guestData is a class reference,
        /// however, so the clone and the original share one guest object, and a status change made
        /// through either one shows in both.
        /// </summary>
        public ISharedData Clone()
        {
            var ret = new PartyInvitationSharedData();
            ret.id = id;
            ret.ownerId = ownerId;
            ret.ownerName = ownerName;
            ret.theme = theme;
            ret.catering = catering;
            ret.dressCode = dressCode;
            ret.dueDate = dueDate;
            ret.lastUpdate = lastUpdate;
            ret.isDisplayed = isDisplayed;
            // Reference copy, not a new PartyGuestData.
            ret.guestData = guestData;
            return ret;
        }
    }
}
