/*
 * Guides the player through inviting a guest on the party setup screen. Execution restricts every
 * party step button to the Guests step, optionally shows a hand, and listens for party steps
 * starting. Choosing Guests, after a short delay, moves the hand to the friend list and hooks the
 * friend and send-invites clicks. A friend click points at send-invites once the tutorial guest is
 * invited, or back at the friend otherwise, and send-invites finishes the step only in that
 * invited case, after resetting the step buttons.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
	using TabTale;

    public class TutorialStepPartyInviteFriendsCommand : TutorialStepCommand
    {
        [Inject]
        public PartySetupStepStartedSignal partySetupStepStartedSignal{ get; set;}

        /// <summary>
        /// Step buttons collected at execution and kept so the send-invites click can reset each
        /// one to PartyStepType.None and show it again.
        /// </summary>
        List<PartyStepButtonView> stepButtons;
        PartyStepType type;
        PartyInvitationScreenView partyInvitationScreenView;

        public override void DoExecute()
        {
            base.DoExecute();

            stepButtons = FindObjectsOfType<PartyStepButtonView>().ToList();
            foreach (var btn in stepButtons)
            {
                btn.UpdateStateForTutorial(PartyStepType.Guests);
            }

			if (tutorialStepData.showHelpHand) {
					ShowHand (TutorialHand.Location.CreatePartyInviteFriends);
			}

            partySetupStepStartedSignal.AddListener(PartyStepButtonClicked);

            ShowTooltip();
        }

        void PartyStepButtonClicked(PartyStepType type)
        {
            HideActiveHand();
			// Defers the hand placement and the invitation screen lookup by 0.01 seconds past the
			// step button click.
			LeanTween.delayedCall(0.01f, ()=>
				{
				if (type == PartyStepType.Guests)
				{
				    ShowHand(TutorialHand.Location.CreatePartyClickFriend, 1f);

				    // The invitation screen must exist by the time the delayed call runs, since
				    // its friend list and start button are used right away.
				    partyInvitationScreenView = FindObjectOfType<PartyInvitationScreenView>();

				    partyInvitationScreenView.tutorialFriendsListView.OnClickedEvent += OnFriendClicked;

				    partyInvitationScreenView.startPartyButton.OnClickEvent += OnSendInvitesClicked;
				}
			});

        }

        void OnFriendClicked(PartyInvitationItemView itemView)
        {
            HideActiveHand();
            // The hand re-targets on every friend click, so it follows whether the tutorial guest
            // is currently invited.
            if (partyInvitationScreenView.isTutorialGuestInvited)
            {
                ShowHand(TutorialHand.Location.CreatePartySendInvites);
            }
            else
            {
                ShowHand(TutorialHand.Location.CreatePartyClickFriend);
            }
        }

        void OnSendInvitesClicked()
        {
            // Clicking send before the tutorial guest is invited does nothing, so the step ends
            // only once the invite is made.
            if (partyInvitationScreenView.isTutorialGuestInvited)
            {
                foreach (var btn in stepButtons)
                {
                    btn.UpdateStateForTutorial(PartyStepType.None);
                    btn.ShowButton();
                }


                ExecuteFinalStep();
            }
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            foreach (var btn in stepButtons)
            {

                partyInvitationScreenView.tutorialFriendsListView.OnClickedEvent -= OnFriendClicked;

                partyInvitationScreenView.startPartyButton.OnClickEvent -= OnSendInvitesClicked;
            }

            partySetupStepStartedSignal.RemoveListener(PartyStepButtonClicked);
        }
    }
}
