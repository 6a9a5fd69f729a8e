/*
 * Finishes outfit choice for a party. While the party wizard is active, it reports the chosen
 * outfit to the service. Otherwise it ends invitation acceptance and broadcasts the party data.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class FinishPartyOutfitCommand : Command
	{
		public FinishPartyOutfitCommand()
		{
		}
		[Inject]
		public PartyCreateService partyService { get;set; }

		[Inject]
		public PartyAcceptanceDoneSignal partyAcceptanceDoneSignal { get; set; }

		[Inject]
		public OpenPhoneSignal openPhoneSignal { get; set; }

		public override void Execute()
		{
			if(partyService.IsPartyWizardActive){
				partyService.PartyOutfitSelected();
			}
			else{
				partyService.AcceptPartyInvitationEnd();
				// Dispatched after AcceptPartyInvitationEnd, so listeners get PartyData once
				// acceptance has finished.
				partyAcceptanceDoneSignal.Dispatch(partyService.PartyData);
			}
		}
	}

	public class FinishPartyOutfitSignal : strange.extensions.signal.impl.Signal
	{
	}
}
