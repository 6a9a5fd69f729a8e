/*
 * Continues a party for diamonds. Nothing happens when the party service refuses. Otherwise the
 * price is deducted and the party resumes, or the diamond store opens when the balance is too low.
 */
using UnityEngine;
using TabTale;
using strange.extensions.command.impl;

namespace TabTale.CityGirl {
    internal class ContinuePartyCommand : BasePurchaseCommand
	{
		public ContinuePartyCommand() {}

        [Inject]
        public PartyService partyService { get; set; }

        public override void Execute()
        {
            if(!partyService.CanContinueParty())
            {
                return;
            }

            // A balance equal to the price is enough: a price of 5 with 5 diamonds leaves 0.
            if (currencyStateModel.GetState().diamonds >= partyService.GetContinuePartyPrice())
            {
                currencyStateModel.DecreaseDiamonds(partyService.GetContinuePartyPrice());
                PlayPurchaseSound(true);
                partyService.ContinueParty();
            }
            else
            {
				OpenStore("Diamonds", "ContinueParty", string.Empty, string.Empty);
			}
		}
    }

	public class ContinuePartyRequestSignal : strange.extensions.signal.impl.Signal { }
}
