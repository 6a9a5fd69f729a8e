/*
 * Turns a relation status change for a contact into an analytics event. A pending invite becomes
 * "friendRequestReceived". A rejection or a new friendship becomes "friendRequestAnswerReceived",
 * with the answer false or true.
 */
using DeltaDNA;
using strange.extensions.injector.api;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class DeltaDNAFriendUpdateCommand : DeltaDNABaseCommand
    {
        [Inject]
        public string contactId { get; set; }

        [Inject]
        public RelationStatus status { get; set; }

        public override void Execute()
        {
            GameEvent builder = null;
            switch (status)
            {
                case RelationStatus.PendingInvite:
                    builder = new GameEvent("friendRequestReceived");
                    break;
                case RelationStatus.PendingRejected:
                    builder = new GameEvent("friendRequestAnswerReceived");
                    builder.AddParam("friendRequestAnswer", false);
                    break;
                case RelationStatus.Friend:
                    builder = new GameEvent("friendRequestAnswerReceived");
                    builder.AddParam("friendRequestAnswer", true);
                    break;
            }

            // Any other status leaves builder null, so nothing is recorded. The contact id is
            // added here once for all three cases.
            if (builder != null)
            {
                builder.AddParam("userIDTargeted", contactId);
                RecordEvent(builder);
            }
        }
    }
}
