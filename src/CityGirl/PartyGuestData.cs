/*
 * Holds one guest's record for a party: identity, how the guest relates to the party, invitation
 * state, the outfit and makeup they wear, and a style score kept together with its nominal value.
 * A new instance starts as the owner's entry with a pending invitation. ToString builds a log line
 * and lists the worn items only when the invitation is Accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
    /// <summary>
    /// This data class holds party guest data
    ///
    /// </summary>
    [Serializable]
    public class PartyGuestData
    {
        /// <summary>
        /// Determines the guest type
        /// </summary>
        public enum GuestType
        {
            Undefined,
            Friend,
            RecentInteracted,
            RandomGuest,
            Owner,
            BackupGuest
        };

        /// <summary>
        /// A new guest counts as the owner until this is changed, and the invitation record's
        /// IsMyParty reads this value.
        /// </summary>
        public GuestType guestType = GuestType.Owner;

        /// <summary>
        /// Determines the guest invitation status
        /// </summary>
        public enum InvitationStatus
        {
            Undefined,
            Pending,
            Accepted,
            Declined,
            Attended,
        };

        public InvitationStatus invitationStatus = InvitationStatus.Pending;

        public string guestId;
        public int level;
        public int followers;
        public string name = string.Empty;
        public int rank = 1;
        public List<OutfitItemData> outfitItems = new List<OutfitItemData>();
        public List<MakeupItemData> makeupItems = new List<MakeupItemData>();
        public int styleRank = 1;

        /// <summary>
        /// The private score pair can be changed only through SetStyleScore, so both values are
        /// always written together.
        /// </summary>
        private float _nominalStyleScore;
        private float _styleScore;
       public int partyScoring;

       public void SetStyleScore(float score, float nominalScore)
       {
           _nominalStyleScore = nominalScore;
           _styleScore = score;
       }

       public float GetStyleScore()
       {
           return _styleScore;
       }

       public float GetNominalStyleScore()
       {
           return _nominalStyleScore;
       }

       /// <summary>
       /// Attended also counts as accepted, so a guest who came is not treated differently from one
       /// who only said yes.
       /// </summary>
       public bool IsAcceptedOrAttended()
       {
           return invitationStatus == InvitationStatus.Accepted || invitationStatus == InvitationStatus.Attended;
       }

       /// <summary>
       /// Each list is folded from an empty seed, adding item.ToLogString() and a newline per item.
       /// A null list prints "no items", and an empty list prints nothing. Attended guests get no
       /// item listing.
       /// </summary>
       public override string ToString()
       {
           return "{ name=\"" + name + "\", PID=\"" + guestId + "\" level=" + level + "\" followers=" + followers +
               " (" + guestType + ", " + invitationStatus + ") " + 
               (invitationStatus==InvitationStatus.Accepted ? "\noutfit: " + (outfitItems != null ? outfitItems.Aggregate(string.Empty, (text, next) => { return text + next.ToLogString() + "\n"; }) : "no items\n") +
               "makeup: " + (makeupItems != null ? makeupItems.Aggregate(string.Empty, (text, next) => { return text + next.ToLogString() + "\n"; }) : "no items\n")
               : string.Empty
               ) +
               " }";
       }
    }
}
