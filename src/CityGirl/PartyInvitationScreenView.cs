/*
 * Runs the guest selection step of the party wizard. It lists the player's friends and Facebook
 * friends, toggles each clicked guest in and out of the party data, and enables the start button
 * when the party is open house or has at least one guest. While the CreateParty tutorial is
 * running, a separate tutorial list is shown, the phone close button is hidden, and the
 * isTutorialGuestInvited flag takes the place of the guest list. Starting the party invites random
 * guests for open house parties, marks guest selection done and reports the Invite screen as
 * finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

namespace TabTale.CityGirl
{
    public class PartyInvitationScreenView : PhoneWizardScreenView
    {
        public PartyInviteGuestsListView friendsListView;
        public PartyInviteGuestsListView tutorialFriendsListView;

        public PhoneStartPartyButton startPartyButton;
        public bool isTutorialGuestInvited;

        private bool _isOpenHouseParty;
        
        [Inject]
        public SfxChannel sfxChannel { get; set; }

		[Inject]
		public GlobalSounds globalSounds { get; set; }

        [Inject]
        public RelationSharedModel relationModel { get; set; }

        protected override void RefreshData()
        {
            // Guests are cleared on every refresh, so each pass through this screen starts with no
            // invited guests.
            partyService.PartyData.ResetGuests();

            if (tutorialStateModel.IsTutorialInProgress("CreateParty"))
            {
                GameObject.FindObjectOfType<PhoneModalView>().HideCloseButton();
                friendsListView.gameObject.SetActive(false);
                tutorialFriendsListView.gameObject.SetActive(true);
            }
            else
            {
                // The GetFriends result is extended in place with Facebook friends. When both are
                // empty, SetItems is not called and the list keeps the items it already had.
                var dataFriends = relationModel.GetFriends(false);
                dataFriends.AddRange(relationModel.GetFacebookFriends(false));
                if (dataFriends.Count != 0)
                {
                    friendsListView.SetItems(dataFriends);
                }
            }
            
            // Open house is the default, so the start button is enabled before any guest is
            // chosen.
            _isOpenHouseParty = true;
            RefreshViews();
        }

        protected override void AddListeners()
        {
            // Only one list is subscribed, chosen by the tutorial state at this moment.
            // RemoveListeners unsubscribes both, and removing a handler that was never added is a
            // no-op in C#.
            if (tutorialStateModel.IsTutorialInProgress("CreateParty"))
            {
                tutorialFriendsListView.OnClickedEvent += OnFriendClicked;
            }
            else
            {
                friendsListView.OnClickedEvent += OnFriendClicked;
            }
            startPartyButton.OnClickEvent += OnSetPartyClicked;
        }

        protected override void RemoveListeners()
        {
            tutorialFriendsListView.OnClickedEvent -= OnFriendClicked;
            friendsListView.OnClickedEvent -= OnFriendClicked;
            startPartyButton.OnClickEvent -= OnSetPartyClicked;
        }

        private void OnFriendClicked(PartyInvitationItemView itemView)
        {
            OnGuestClicked(itemView, PartyGuestData.GuestType.Friend);
        }

        private void OnGuestClicked(PartyInvitationItemView itemView, PartyGuestData.GuestType type)
        {
            if (tutorialStateModel.IsTutorialInProgress("CreateParty"))
            {
                // In the tutorial, clicks alternate: the first one invites and the next one
                // uninvites, whichever item was clicked. The party data is not touched.
                if (!isTutorialGuestInvited)
                {
                    isTutorialGuestInvited = true;
                    OnGuestInvited(itemView);
                }
                else
                {
                    isTutorialGuestInvited = false;
                    OnGuestUninvited(itemView);

                }
                
                return;
            }
            
            var guestId = itemView.GetId();
            if (partyService.PartyData.IsGuestInvited(guestId))
            {
                partyService.PartyData.RemoveGuest(guestId);
                OnGuestUninvited(itemView);
            }
            else if (partyService.PartyData.AddGuest(guestId, itemView.Data.level, itemView.Data.followers, itemView.Data.name, type))
            {
                OnGuestInvited(itemView);
            }
        }

        private void OnGuestInvited(PartyInvitationItemView itemView)
        {
            itemView.MarkAsInvited();
            RefreshViews();
        }

        private void OnGuestUninvited(PartyInvitationItemView itemView)
        {
            itemView.MarkAsUninvited();
            RefreshViews();
        }

        private void RefreshViews()
        {
            if (tutorialStateModel.IsTutorialInProgress ("CreateParty"))
            {
                startPartyButton.ToggleEnabled(isTutorialGuestInvited);
            } else
            {
                startPartyButton.ToggleEnabled(_isOpenHouseParty || partyService.PartyData.guests.Count > 0);
            }
        }

        public void OnOpenPartyToggleClicked(bool newState)
        {
            _isOpenHouseParty = newState;
            RefreshViews();
        }

        private void OnSetPartyClicked()
        {
            if (tutorialStateModel.IsTutorialInProgress("CreateParty"))
            {
                if (!isTutorialGuestInvited)
                {
                    sfxChannel.Play (globalSounds.lockedSnd);
                    return;
                }
				
				sfxChannel.Play (globalSounds.tapSnd);
            }
            else
            {
                // This follows the same rule as RefreshViews: a party that is not open house and
                // has no guests plays the locked sound and goes no further.
                if (!_isOpenHouseParty && partyService.PartyData.guests.Count == 0)
                {
                    sfxChannel.Play(globalSounds.lockedSnd);
                    return;
                }
				
				sfxChannel.Play (globalSounds.tapSnd);
			}
            
            if (_isOpenHouseParty)
            {
                partyService.PartyData.InviteRandomGuests();
            }
            partyService.isGuestSelectionStepDone = true;
            finishScreenSignal.Dispatch(PartyWizard.WizardScreens.Invite);
        }
    }
}
