/*
 * The My Girls phone panel rebuilds its contact list on every open and turns row clicks into
 * relation and visit signals. RefreshLists has two paths. During the visit tutorial it shows a
 * hard-coded "Jade" friend followed by Facebook friends and friends, with the edit button hidden.
 * Otherwise it lists Facebook friends, friends, an optional Random row, invites and pending
 * invites, and toggles an empty-state area. Delete, decline and accept signals update single rows
 * in place, while sending an invite rebuilds the whole list.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.CityGirl
{
    public class PhoneMyGirlsView : PhonePanelView
    {
        #region Injected Properties
        [Inject]
        public VisitSignal visitSignal { get; set; }

        [Inject]
        public RelationSharedModel relationSharedModel { get; set; }
        
        [Inject]
        public RelationDeleteRequestSignal deleteRequestSignal { get; set; }
        
        [Inject]
        public RelationInviteReplySignal inviteReplySignal { get; set; }
        
        [Inject]
        public RelationAcceptInviteSignal relationAcceptInviteSignal { get; set; }
        
        [Inject]
        public RelationDeclineInviteSignal relationDeclineInviteSignal { get; set; }

        [Inject]
        public RelationDeleteSignal deleteSignal { get; set; }

        [Inject]
        public RelationInviteRequestSignal relationInviteRequestSignal { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        [Inject]
        public VisitService visitService { get; set; }

        #endregion

        #region Members
        public PhoneMyGirlsListView myGirlsList;
        public GoToggle editBtn;
        public GameObject listErea;
        public GameObject emptyListErea;
        #endregion

        #region Private Methods
        protected override void OnOpenPanel()
        {
            RefreshLists();
        }

        private void RefreshLists()
        {
            // Each refresh restores the edit button and sets it off before the list is cleared, so
            // the toggle starts off for the new rows.
            editBtn.gameObject.SetActive(true);
            editBtn.IsOn = false;
            myGirlsList.Reset();
            var listItems = new List<RelationSharedData>();
            
            if (tutorialStateModel.IsTutorialTypeActiveInCurrentScene("Visit"))
            {
                // disable edit button in the end of visit tutorial
                editBtn.gameObject.SetActive(false);
  
                 // The tutorial entry is built locally with Friend status and isDisplayed true.
                 // Its row therefore gets a visit button and no "Approved!" text.
                 RelationSharedData randomGirlData = new RelationSharedData();

                randomGirlData.id = "Jade";
                randomGirlData.name = "Jade";

                randomGirlData.status = RelationStatus.Friend;
                randomGirlData.level = 1;
                randomGirlData.followers = 0;
                randomGirlData.rank = 1;
                randomGirlData.xp = 1000;
                
                randomGirlData.isDisplayed = true;
                randomGirlData.PhotoPath = "NPCsIcons/Photographer1_thumb";
                
                listItems.Add(randomGirlData);
                listItems.AddRange(relationSharedModel.GetFacebookFriends(false));
                listItems.AddRange(relationSharedModel.GetFriends(false));

                myGirlsList.AddItems(listItems);

                relationSharedModel.MarkAsDisplayed(RelationStatus.Friend);
                relationSharedModel.MarkAsDisplayed(RelationStatus.FBFriend);
            }
            else
            {
                listItems.AddRange(relationSharedModel.GetFacebookFriends(false));
                listItems.AddRange(relationSharedModel.GetFriends(false));

                // The Random row appears only while the visit service allows a visit.
                if(visitService.CanVisit())
                {
                    AddRandomGirlToList(listItems);
                }
                
                // Rows appear in the order added: Facebook friends, friends, Random, sent invites,
                // then pending invites. With none of these present, TrueForAll on the empty list
                // yields true and the empty area shows.
                listItems.AddRange(relationSharedModel.GetInvites());
                listItems.AddRange(relationSharedModel.GetPendingInvites(false));

                // A list holding only the "Random" placeholder row also counts as empty.
                ToggleEmptyList(listItems.TrueForAll(item => item.status == RelationStatus.Random));

                myGirlsList.AddItems(listItems);

                relationSharedModel.MarkAsDisplayed(RelationStatus.Friend);
                relationSharedModel.MarkAsDisplayed(RelationStatus.FBFriend);
                relationSharedModel.MarkAsDisplayed(RelationStatus.PendingInvite);
                relationSharedModel.MarkAsDisplayed(RelationStatus.PendingRejected);
                relationSharedModel.MarkAsDisplayed(RelationStatus.Invite);
            }
        }

        /// <summary>
        /// The placeholder carries only an id and the Random status, and HandleVisitContactEvent
        /// keys on this "Random" id.
        /// </summary>
        private void AddRandomGirlToList(List<RelationSharedData> girlsList)
        {
            RelationSharedData randomGirlData = new RelationSharedData
            {
                id = "Random",
                status = RelationStatus.Random
            };

            girlsList.Add(randomGirlData);
        }

        private void ToggleEmptyList(bool show)
        {
            emptyListErea.SetActive(show);
            listErea.SetActive(!show);
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            editBtn.ToggleEvent += OnEditToggle;
            myGirlsList.RemoveContactEvent += OnItemRemoveClick;
            myGirlsList.VisitContactEvent += HandleVisitContactEvent;
            myGirlsList.InviteReplyEvent += OnInviteReplyClick;
            myGirlsList.InviteEvent += OnInviteEvent;
            deleteSignal.AddListener(OnItemDelete);
            // A declined invite and a deleted contact both just remove the row, through the same
            // handler.
            relationDeclineInviteSignal.AddListener(OnItemDelete);
            relationAcceptInviteSignal.AddListener(OnItemAccept);
        }

        /// <summary>
        /// Maps the row id to a visit: the Random row sends an empty id, the "Jade" row sends
        /// nothing, and any other id is sent unchanged.
        /// </summary>
        private void HandleVisitContactEvent(string friendId)
        {
            switch (friendId)
            {
                case "Random":
                    visitSignal.Dispatch(string.Empty);
                    break;
                case "Jade":
                    break;
                default:
                    visitSignal.Dispatch(friendId);
                    break;
            }
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            editBtn.ToggleEvent -= OnEditToggle;
            myGirlsList.RemoveContactEvent -= OnItemRemoveClick;
            myGirlsList.InviteReplyEvent -= OnInviteReplyClick;
            myGirlsList.VisitContactEvent -= HandleVisitContactEvent;
            myGirlsList.InviteEvent -= OnInviteEvent;
            deleteSignal.RemoveListener(OnItemDelete);
            relationDeclineInviteSignal.RemoveListener(OnItemDelete);
            relationAcceptInviteSignal.RemoveListener(OnItemAccept);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Applies the toggle's new state to every row; rows whose status is neither Friend nor
        /// FBFriend ignore it.
        /// </summary>
        private void OnEditToggle(GoToggle goToggle)
        {
            myGirlsList.ItemList.ForEach(item => item.EnableEditMode(goToggle.IsOn));
        }

        /// <summary>
        /// Only asks for deletion; the row disappears when deleteSignal answers with the id.
        /// </summary>
        private void OnItemRemoveClick(string id)
        {
            deleteRequestSignal.Dispatch(id);
        }

        /// <summary>
        /// Removes the row and shows the empty area only when no rows at all remain, so a remaining
        /// Random row keeps the list visible.
        /// </summary>
        private void OnItemDelete(string id)
        {
            myGirlsList.RemoveItemById(id, true);
            ToggleEmptyList(myGirlsList.ItemList.Count == 0);
        }

        private void OnInviteReplyClick(string id, bool didAccept)
        {
            inviteReplySignal.Dispatch(id, didAccept);
        }

        /// <summary>
        /// The accepted id may not be in this list, and then nothing changes; otherwise the row
        /// switches to Friend in place.
        /// </summary>
        private void OnItemAccept(string id)
        {
            PhoneMyGirlsItemView itemView = myGirlsList.GetItemById(id);
            
            if (itemView == null) return;
            
            itemView.AcceptInvite();
        }

        /// <summary>
        /// Unlike delete or accept, an invite rebuilds the whole list right after the request is
        /// dispatched rather than when a response arrives.
        /// </summary>
        private void OnInviteEvent(string id)
        {
            relationInviteRequestSignal.Dispatch(id, true, new PlayerStateData());
            RefreshLists();
        }

        private void OnFacebookConnectClick(BaseEventData arg0)
        {
        }    

        #endregion
    }
}
