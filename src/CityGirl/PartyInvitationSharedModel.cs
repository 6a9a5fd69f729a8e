using System;
using System.Collections.Generic;
using System.Linq;
using TabTale;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class PartyInvitationSharedModel : SharedModel<PartyInvitationSharedData>
    {
        private DateTime lastDiaplyedRelationUpdate;
        [Inject]
        public ServerTimeService serverTime { get; set; }
        [Inject]
        public GeneralParameterConfigModel generalParameterConfig { get; set; }
        [Inject]
        public MakeupStateModel makeupStateModel { get; set; }
        [Inject]
        public PlayerStateModel playerStateModel { get; set; }
        [Inject]
        public PartyIsReadyNotificationSignal partyIsreadyNotificationSignal { get; set; }
        [Inject]
        public PartyInvitationNotificationSignal partyInvitationNotificationSignal { get; set; }
        [Inject]
        public PartyBadgeUpdateSignal partyBadgeUpdateSignal { get; set; }

        private void NotifyPartyReady()
        {
            partyIsreadyNotificationSignal.Dispatch();
        }

        private void NotifyBadgeUpdate()
        {
            if (_sharedItems.Count(shared => (shared.IsPending()) && serverTime.IsTimeUp(shared.dueDate)) > 0)
            {
                partyBadgeUpdateSignal.Dispatch();
            }
        }

        protected override bool ValidateInit()
        {
            lastDiaplyedRelationUpdate = serverTime.GetLocalTime();
            var serverFormatTime = serverTime.ToServerString(lastDiaplyedRelationUpdate);

            foreach (var item in _sharedItems)
            {
                if (item.lastUpdate == string.Empty || item.lastUpdate == null)
                {
                    item.lastUpdate = serverFormatTime;
                    Save(item);
                }
                else
                {
                    if (ServerTimeService.ToLocal(item.lastUpdate).CompareTo(lastDiaplyedRelationUpdate) == 1)
                    {
                        item.lastUpdate = serverFormatTime;
                        Save(item);
                    }
                    //Schedule notification for next due dates
                    if (item.IsAccepted() && !serverTime.IsTimeUp(item.dueDate))
                    {
                        var timeLeft = serverTime.TimeLeft(item.dueDate);
                        LeanTween.delayedCall((float)timeLeft.TotalSeconds, NotifyPartyReady);
                    }
                    else if (item.IsPending() && !serverTime.IsTimeUp(item.dueDate))
                    {
                        LeanTween.delayedCall((float) serverTime.TimeLeft(item.dueDate).TotalSeconds, NotifyBadgeUpdate);
                    }
                }
            }

            return true;
        }
        protected override bool ValidateAfterSync()
        {
            var dispatchInvitation = false;
            foreach (var item in _sharedItems)
            {
                if (item.lastUpdate == null || item.lastUpdate == string.Empty)
                    item.lastUpdate = serverTime.GetAsServerString();
                
                var localTime = ServerTimeService.ToLocal(item.lastUpdate);
                if (localTime > lastDiaplyedRelationUpdate && item.IsPending())
                {
                    dispatchInvitation = true;
                    if (!serverTime.IsTimeUp(item.dueDate))
                    {
                        LeanTween.delayedCall((float)serverTime.TimeLeft(item.dueDate).TotalSeconds, NotifyBadgeUpdate);
                    }
                }
            }

            lastDiaplyedRelationUpdate = serverTime.GetLocalTime();
            if(dispatchInvitation)
            {
                partyInvitationNotificationSignal.Dispatch();
            }

            return true;
        }

        public bool CreateInvitation(PartyData partyData)
        {
            var partyInvitationSharedData = new PartyInvitationSharedData();
            partyInvitationSharedData.id = partyData.id;
            partyInvitationSharedData.ownerId = partyData.ownerId;
            partyInvitationSharedData.ownerName = partyData.ownerName;
            partyInvitationSharedData.catering = partyData.catering;
            partyInvitationSharedData.theme = partyData.theme;
            partyInvitationSharedData.dressCode = partyData.dressCode;
            partyInvitationSharedData.dueDate = partyData.dueDate;
            partyInvitationSharedData.lastUpdate = serverTime.GetAsServerString();
            partyInvitationSharedData.isDisplayed = false;

            
            partyInvitationSharedData.guestData = partyData.guests.FirstOrDefault(guest => guest.guestType == PartyGuestData.GuestType.Owner);
            
            _sharedItems.Add(partyInvitationSharedData);

            return Save(partyInvitationSharedData);
        }

        public bool AcceptInvitation(string partyId, List<OutfitItemData> selectedOutfit)
        {
            var partyInvitationSharedData = _sharedItems.FirstOrDefault(shared => shared.id == partyId);
            if (partyInvitationSharedData == null) { return false; }
            partyInvitationSharedData.guestData.invitationStatus = PartyGuestData.InvitationStatus.Accepted;
            partyInvitationSharedData.guestData.name = playerStateModel.GetState().name;
            partyInvitationSharedData.guestData.level = playerStateModel.GetState().level;
            partyInvitationSharedData.guestData.outfitItems = selectedOutfit.Select(item => item.Clone()).ToList();
            partyInvitationSharedData.guestData.makeupItems = makeupStateModel.GetState().items.Select(item => item.Clone()).ToList();
            LeanTween.delayedCall((float)serverTime.TimeLeft(partyInvitationSharedData.dueDate).TotalSeconds, NotifyPartyReady);
            return Save(partyInvitationSharedData);
        }

        public bool DeclineInvitation(string partyId)
        {
            var partyInvitationSharedData = _sharedItems.FirstOrDefault(shared => shared.id == partyId);
            if (partyInvitationSharedData == null) { return false; }
            partyInvitationSharedData.guestData.invitationStatus = PartyGuestData.InvitationStatus.Declined;
            partyInvitationSharedData.guestData.name = playerStateModel.GetState().name;
            partyInvitationSharedData.guestData.level = playerStateModel.GetState().level;
            return Save(partyInvitationSharedData);
        }

        public IEnumerable<PartyInvitationSharedData> GetAccessibleParties()
        {
            return _sharedItems.Where(shared => (shared.IsMyParty() || shared.IsAccepted()) && (serverTime.IsTimeUp(shared.dueDate) && !shared.DidAttend()));
        }

        public IEnumerable<PartyInvitationSharedData> GetUpcomingParties()
        {
            return _sharedItems.Where(shared => !shared.DidAttend() && (shared.IsMyParty() || shared.IsAccepted())).OrderBy(shared => ServerTimeService.ToLocal(shared.dueDate));
        }

        public IEnumerable<PartyInvitationSharedData> GetMyUpcomingParties()
        {
            return _sharedItems.Where(shared => shared.IsMyParty() && shared.IsAccepted() && !serverTime.IsTimeUp(shared.dueDate));
        }
        public IEnumerable<PartyInvitationSharedData> GetFutureParties()
        {
            return _sharedItems.Where(shared => !shared.DidAttend() && (shared.IsMyParty() || shared.IsAccepted()) && !serverTime.IsTimeUp(shared.dueDate)).OrderBy(shared => ServerTimeService.ToLocal(shared.dueDate));
        }

        public PartyInvitationSharedData GetNextUpcomingParty()
        {
            return GetUpcomingParties().FirstOrDefault();
        }

        public PartyInvitationSharedData GetNextFutureParty()
        {
            return GetFutureParties().FirstOrDefault();
        }

        public int GetUpcomingPartiesCount()
        {
            return GetUpcomingParties().Count();
        }

        [Obsolete]
        public int GetAvailablePartiesCount()
        {
            var totalAvailablePartySlots = playerStateModel.GetState().partySlots;
            return totalAvailablePartySlots - GetUpcomingPartiesCount();
        }

        public IEnumerable<PartyInvitationSharedData> GetOwnedParties()
        {
            return _sharedItems.Where(shared => !shared.DidAttend() && shared.IsMyParty()).OrderBy(shared => shared.dueDate);
        }

        public IEnumerable<PartyInvitationSharedData> GetOwnedUpcomingParties()
        {
            return GetUpcomingParties().Where(shared => shared.IsMyParty());
        }

        public int GetOwnedUpcomingPartiesCount()
        {
            return GetMyUpcomingParties().Count();
        }

        public IEnumerable<PartyInvitationSharedData> GetInvitedParties()
        {
            return _sharedItems.Where(shared => shared.guestData.invitationStatus == PartyGuestData.InvitationStatus.Pending && !shared.IsMyParty() && !serverTime.IsTimeUp(shared.dueDate)).OrderBy(shared => shared.dueDate);
        }

        public bool MarkPartyAttended(string partyId)
        {
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS
            if(Debug.isDebugBuild && PlayerPrefs.GetInt("DebugPartyForever", 0) == 1)
            {
                return true;
            }
#endif
            var partyInvitationSharedData = _sharedItems.FirstOrDefault(shared => shared.id == partyId);
            if (partyInvitationSharedData == null) { return false; }
            partyInvitationSharedData.guestData.invitationStatus = PartyGuestData.InvitationStatus.Attended;
            return Save(partyInvitationSharedData);
        }

        public bool IsReady(PartyInvitationSharedData partyInvitation)
        {
            return serverTime.GetLocalTime().CompareTo(ServerTimeService.ToLocal(partyInvitation.dueDate)) >= 0;
        }

        public int GetPendingInvitesCount()
        {
            return _sharedItems.Where(shared => !shared.IsMyParty() && shared.IsPending() && !serverTime.IsTimeUp(shared.dueDate)).Count();
        }

        public void MarkAsDisplayed()
        {
            foreach (var item in _sharedItems)
            {
                if (item.isDisplayed)
                    continue;

                item.isDisplayed = true;
                Save(item);
            }
        }

        public bool IsPartyExpired(string partyId)
        {
            PartyInvitationSharedData invite = _sharedItems.FirstOrDefault(shared => shared.id == partyId);
            if (invite == null) return true;
            return serverTime.IsTimeExpired(invite.dueDate, generalParameterConfig.GetInt("PartyExpirationDays", 30));
        }

        public void DebugPartyNow(string partyInProgress)
        {
            _sharedItems.Where(item => item.id != partyInProgress && item.IsAccepted() && !serverTime.IsTimeUp(item.dueDate)).ToList<PartyInvitationSharedData>().ForEach(item =>
            {
                item.dueDate = serverTime.ToServerString(serverTime.GetLocalTime().AddSeconds(15));
                Save(item);
            });
        }
    }
}
