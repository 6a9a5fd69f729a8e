/*
 * Records a "friendRequestSent" analytics event whose only parameter is the id of the contact the
 * request went to.
 */
using DeltaDNA;
using TabTale.CityGirl;
using strange.extensions.injector.api;
using UnityEngine;

namespace TabTale.CityGirl
{


    public class DeltaDNAFriendRequestSentCommand : DeltaDNABaseCommand
    {
        [Inject]
        public string contactId { get; set; }

        public override void Execute()
        {
            var builder = new GameEvent("friendRequestSent");

            builder.AddParam("userIDTargeted", contactId);

            RecordEvent(builder);
        }
    }
}
