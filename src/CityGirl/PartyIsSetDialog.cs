/*
 * Modal dialog that, once its open animation finishes, looks up the party held by the party
 * service and starts a countdown to that party's due date. If neither party list holds the party's
 * id, no timer is started. The close handler hands off to the base modal view.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using TabTale;

namespace TabTale.CityGirl {
    public class PartyIsSetDialog : BaseModalView {

        public const string                     PATH                        = "Party/PartyIsSetDialog";

        [Inject]
        public PartyCreateService               partyService                { get; set; }

        [Inject]
        public PartyInvitationSharedModel       partyInvitationSharedModel        { get; set; }

        public TimeToPartyView                  timeToPartyCountdown;

        public void OnCloseClick() {
            CloseModalView();
        }

        protected override void OnModalOpenComplete () {
            base.OnModalOpenComplete();

            // find the specific party data
            string currentPartyId = partyService.PartyData.id;

            // Owned parties are searched first, so if the same id appeared in both lists, the
            // owned entry's due date is the one used.
            var request = partyInvitationSharedModel.GetOwnedParties().FirstOrDefault (item => (item.id == currentPartyId));
            if (request != null) {
                timeToPartyCountdown.StartTimer (request.dueDate);
            } else {
                request = partyInvitationSharedModel.GetFutureParties ().FirstOrDefault (item => (item.id == currentPartyId));
                if (request != null) {
                    timeToPartyCountdown.StartTimer (request.dueDate);
                }
            }
        }

        protected override bool HasCloseButton() {
            return true;
        }
    }
    
}
