using System;
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
    // NOTICE!!! This class must be serializeable
    [System.Serializable]
    public enum RelationStatus
    {
        /// <summary>
        /// Values start at 1, so a default or zero RelationStatus matches no named member; keep
        /// these numbers fixed.
        /// </summary>
        RecentInteracted=1,
        Invite=2,
        PendingInvite=3,//Sent invite to friends
        Friend=4,
        Declined=5,
        PendingRejected=6,
        Rejected=7,
        Deleted=8,
        Ignored=9,
        FBFriend=10,
        Random=11
    }
}
