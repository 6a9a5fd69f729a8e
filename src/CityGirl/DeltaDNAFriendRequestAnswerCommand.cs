/*
 * Records a "friendRequestAnswer" analytics event with the contact id and whether the request was
 * accepted (true) or declined (false).
 */
using DeltaDNA;
using TabTale.CityGirl;
using strange.extensions.injector.api;

namespace TabTale.CityGirl
{


    public class DeltaDNAFriendRequestAnswerCommand : DeltaDNABaseCommand
    {
        [Inject]
        public string contactId { get; set; }

        [Inject]
        public bool didAccept { get; set; }

        public override void Execute()
        {
            var builder = new GameEvent("friendRequestAnswer");

            builder.AddParam("userIDTargeted", contactId);
            builder.AddParam("friendRequestAnswer", didAccept);

            RecordEvent(builder);
        }
    }
}
