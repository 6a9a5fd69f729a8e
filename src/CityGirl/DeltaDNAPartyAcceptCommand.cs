/*
 * Records a partyInvitationResponds analytics event with the party id and whether the invitation
 * was accepted, both injected as the command's arguments.
 */
using strange.extensions.injector.api;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAPartyAcceptCommand: DeltaDNABaseCommand
	{
		[Inject]
		public string partyId { get; set; }

		[Inject]
		public bool didAccept { get; set; }

		public DeltaDNAPartyAcceptCommand()
		{
		}

		public override void Execute()
		{
            var eventBuilder = new GameEvent("partyInvitationResponds");
 			eventBuilder.AddParam("partyID", partyId);
			eventBuilder.AddParam("isInviteAccepted", didAccept);
			RecordEvent(eventBuilder);
		}
	}
}
