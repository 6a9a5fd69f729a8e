/*
 * A phone panel that lists the parties the player has been invited to, or shows a message when
 * there are none. Each open rebuilds the list from the shared invitation model and then marks the
 * invitations as displayed. Accepting an invitation starts the acceptance in the party service and
 * dispatches the outfit selection signal. Declining tells the party service and rebuilds the list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class PartyInvitationsPanelView : PhonePanelView
    {
        private const string NoEventInvitationTextKey = "NoEventInvitationText";

        public PartyInvitationsListView invitationsListView;
        public Text noInvitationsText;

        [Inject]
        public SelectOutfitForPartySignal selectOutfitForPartySignal { get; set; }

        [Inject]
        public PartyInvitationSharedModel partyInvitationSharedModel { get; set; }

        [Inject]
        public PartyCreateService partyService { get; set; }
        [Inject]
        public TextConfigModel textConfigModel { get; set; }

        protected override void OnOpenPanel()
        {
            RefreshViews();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            invitationsListView.OnAcceptDeclineClickEvent += HandleOnAcceptDeclineClickEvent;
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            invitationsListView.OnAcceptDeclineClickEvent -= HandleOnAcceptDeclineClickEvent;
        }

        private void RefreshViews()
        {
            var invitations = partyInvitationSharedModel.GetInvitedParties().ToList();
            if (invitations.Count == 0)
            {
                noInvitationsText.gameObject.SetActive(true);
                // The text is looked up by key with the built-in sentence as the second argument.
                // A null or empty result leaves the label's current text.
                var msg = textConfigModel.GetText(NoEventInvitationTextKey, "No current event invitations, why don't you create one?");
                if (!msg.IsNullOrEmpty())
                {
                    noInvitationsText.text = msg;
                }
            }
            else
            {
                noInvitationsText.gameObject.SetActive(false);
            }

            invitationsListView.SetItems(invitations);

            // The invitations are marked as displayed after the list is set, on every open and
            // after every decline.
            partyInvitationSharedModel.MarkAsDisplayed();
        }

        private void HandleOnAcceptDeclineClickEvent(PartyInvitationCellView view, bool didAccept)
        {
            var invitationId = view.GetId();
            if (didAccept)
            {
                // No refresh follows an accept; the panel dispatches outfit selection instead.
                partyService.AcceptPartyInvitationStart(invitationId);
                selectOutfitForPartySignal.Dispatch();
            }
            else
            {
                partyService.DeclinePartyInvitation(invitationId);
                RefreshViews();
            }
        }
    }
}
