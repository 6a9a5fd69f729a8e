/*
 * Records a "friendDeleted" analytics event for the given contact. friendType is always reported
 * as "Non Facebook" here, whatever the contact.
 */
using DeltaDNA;
using TabTale.CityGirl;
using strange.extensions.injector.api;

namespace TabTale.CityGirl
{

    public class DeltaDNAFriendDeletedCommand : DeltaDNABaseCommand
    {
        [Inject]
        public string contactId { get; set; }

        public override void Execute()
        {
            var builder = new GameEvent("friendDeleted");

            builder.AddParam("userIDTargeted", contactId);
            builder.AddParam("friendType", "Non Facebook");

            RecordEvent(builder);
        }
    }
}
