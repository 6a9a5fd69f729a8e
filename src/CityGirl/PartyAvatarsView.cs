/*
 * Fills the party's placeholder slots with the local player and the invited guests. It then runs a
 * friend-invite sequence over those guests and re-raises their conversation and roulette events.
 * Init must run first: PlaceAvatars consumes placeHolders and fills guestsInParty, which
 * InitGuestsToAddAsFriend then reads to build a priority queue. The queue is drained one guest at
 * a time. ShowNextInviteFriendBubble shows a bubble, the answer handler hides it, and withdraw
 * completion either shows the next bubble or raises OnFriendPhaseEnded. RemoveListeners detaches
 * the handlers attached during placement and the invite handlers on talkingGuest.
 */
namespace TabTale.CityGirl
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using strange.extensions.context.api;
    using TabTale.CityGirl.AvatarSystem;
    using UnityEngine;
    using Random = UnityEngine.Random;

    public class PartyAvatarsView : GameView
    {
        /// <summary>
        /// Consumed as avatars are placed; after Init it holds only the slots left unused.
        /// </summary>
        public List<PartyAvatar> placeHolders;
        public PartyAvatar player;
        public PartyAvatar talkingGuest;
        /// <summary>
        /// Holds the other guests only; the local player's slot is kept in player.
        /// </summary>
        public List<PartyAvatar> guestsInParty = new List<PartyAvatar>();

        [Inject]
        public PartyService partyService { get; set; }
        [Inject]
        public IAvatarEngine avatarEngine { get; set; }

        [Inject]
        public RelationInviteRequestSignal inviteRequestSignal { get; set; }
        [Inject]
        public RelationSharedModel relationsModel { get; set; }

        private CachePartyAction _cacheParty;
        /// <summary>
        /// Priority order is recently interacted guests, then random guests, then backup guests,
        /// and last the party owner. The owner is included only when visiting someone else's party
        /// and not already a friend.
        /// </summary>
        private Queue<PartyAvatar> _guestsToAddAsFriendsByPriority = new Queue<PartyAvatar>();
        public event Action OnOpenConversationEvent = delegate { };
        public event Action OnCloseConversationEvent = delegate { };
        public event Action OnFriendPhaseEnded = delegate { };
        public event Action<PartyRouletteBubble> OnRouletteSpinCompleteEvent = delegate { };
        public event Action<PartyRouletteBubble> OnRouletteCloseEvent = delegate { };

        public AvatarPose.Index partyPose = AvatarPose.Index.PartyIdle;
        /// <summary>
        /// Counts guests still waiting. A guest leaves the queue when its bubble is shown, not when
        /// it is answered.
        /// </summary>
        public int NumberOfGuestsNotFriended
        {
            get { return _guestsToAddAsFriendsByPriority.Count; }
        }

        protected override void Awake()
        {
            base.Awake();
            _cacheParty = GameObject.FindObjectOfType<CachePartyAction>();
        }

        public void Init(bool isMyParty)
        {
            PlaceAvatars(isMyParty);
            InitGuestsToAddAsFriend(isMyParty);
        }

        /// <summary>
        /// Guests with null data, and guest types other than these four, are never queued. Within
        /// each type the order follows guestsInParty, which follows placement order.
        /// </summary>
        private void InitGuestsToAddAsFriend(bool isMyParty)
        {
            foreach (var partyAvatar in guestsInParty.Where(partyAvatar => partyAvatar.data != null && partyAvatar.data.guestType == PartyGuestData.GuestType.RecentInteracted))
            {
                _guestsToAddAsFriendsByPriority.Enqueue(partyAvatar);
            }
            foreach (var partyAvatar in guestsInParty.Where(partyAvatar => partyAvatar.data != null && partyAvatar.data.guestType == PartyGuestData.GuestType.RandomGuest))
            {
                _guestsToAddAsFriendsByPriority.Enqueue(partyAvatar);
            }
            foreach (var partyAvatar in guestsInParty.Where(partyAvatar => partyAvatar.data != null && partyAvatar.data.guestType == PartyGuestData.GuestType.BackupGuest))
            {
                _guestsToAddAsFriendsByPriority.Enqueue(partyAvatar);
            }

            if (!isMyParty)
            {
                foreach (var partyAvatar in guestsInParty.Where(partyAvatar => partyAvatar.data != null && partyAvatar.data.guestType == PartyGuestData.GuestType.Owner))
                {
                    var relation = relationsModel.GetRelation(partyAvatar.data.guestId);
                    // A null relation means no known relation, so the owner is queued in that case
                    // too.
                    if (relation != null && (relation.status == RelationStatus.Friend || relation.status == RelationStatus.FBFriend))
                    {
                    }
                    else
                    {
                        _guestsToAddAsFriendsByPriority.Enqueue(partyAvatar);
                    }
                }
            }
        }
        /// <summary>
        /// Returns false once the queue is empty, so the caller or OnWithdrawComplete can end the
        /// phase. The answer handler is attached to the dequeued guest's conversation only.
        /// </summary>
        public bool ShowNextInviteFriendBubble()
        {
            if (_guestsToAddAsFriendsByPriority.Count > 0)
            {
                talkingGuest = _guestsToAddAsFriendsByPriority.Dequeue();
                talkingGuest.ShowInviteFriend();
                talkingGuest.conversation.AnswerSelectedEvent += HandleInviteFriendAnswerSelected;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unsubscribing first means the handler fires once per bubble. The withdraw handler is
        /// attached before Hide so that finishing the hide advances the sequence. A "no" answer
        /// just advances without sending an invite.
        /// </summary>
        private void HandleInviteFriendAnswerSelected(AnswerBaseData data)
        {
            talkingGuest.conversation.AnswerSelectedEvent -= HandleInviteFriendAnswerSelected;
            talkingGuest.conversation.layoutView.WithdrawCompleteEvent += OnWithdrawComplete;
            talkingGuest.conversation.Hide();
            if (data.result == "yes")
            {
                InviteFriend(talkingGuest.data.guestId);
            }
        }

        /// <summary>
        /// Chains the sequence: each completed withdraw shows the next queued guest. When none
        /// remain, OnFriendPhaseEnded is raised.
        /// </summary>
        private void OnWithdrawComplete()
        {
            talkingGuest.conversation.layoutView.WithdrawCompleteEvent -= OnWithdrawComplete;
            if (!ShowNextInviteFriendBubble())
            {
                OnFriendPhaseEnded();
            }
        }

        /// <summary>
        /// Detaches only the answer handler of the current guest; any guests still queued stay
        /// queued.
        /// </summary>
        public void EndFriendInvite()
        {
            if (talkingGuest != null)
            {
                talkingGuest.conversation.AnswerSelectedEvent -= HandleInviteFriendAnswerSelected;
            }
        }

        private void InviteFriend(string friendId)
        {
            inviteRequestSignal.Dispatch(friendId, true, new PlayerStateData());
        }

        private void PlaceAvatars(bool isMyParty)
        {
            // When visiting, the local player takes the middle slot (8 slots gives index 4); on
            // their own party it takes slot 0.
            var baseIndexPlaceholder = !isMyParty ? placeHolders.Count / 2 : 0;

            var invitedGuests = partyService.GetGuestsInParty();
            var localPlayerGuest = partyService.GetPlayerInParty();
            // Removes the local player so they are not placed a second time as an ordinary guest.
            invitedGuests.Remove(localPlayerGuest);

            AddLocalPlayerAvatar(localPlayerGuest, placeHolders[baseIndexPlaceholder]);
            RemovePlaceHolder(baseIndexPlaceholder);

            PartyGuestData guestToAdd;
            // When the local player owns the party, the first remaining guest takes the second
            // spot, if any other guest is invited. Otherwise the owner takes it, if
            // present.
            if (localPlayerGuest.guestType == PartyGuestData.GuestType.Owner)
            {
                // Null when no other guest is invited, in which case only the local player and no
                // second fixed slot is filled.
                guestToAdd = invitedGuests.FirstOrDefault();
            }
            else
            {
                guestToAdd = invitedGuests.FirstOrDefault(guest => guest.guestType == PartyGuestData.GuestType.Owner); // send the party owner to the other placeholder
            }

            if (guestToAdd != null)
            {
                // Because the earlier slot was removed, the same index now points at the next
                // slot. With 8 slots when visiting, the local player took slot 4, and index 4 is
                // now the former slot 5.
                baseIndexPlaceholder = !isMyParty ? placeHolders.Count / 2 : 0;
                AddPlayerAvatar(guestToAdd, placeHolders[baseIndexPlaceholder]);
                RemovePlaceHolder(baseIndexPlaceholder);
                invitedGuests.Remove(guestToAdd);
            }

            // Remaining guests take random remaining slots. Once the slots run out, further guests
            // are not shown.
            foreach (var guest in invitedGuests)
            {
                if (placeHolders.Count == 0)
                {
                    break;
                }
                // The upper bound is exclusive for integers, so the index is always a valid
                // position in placeHolders.
                var randomIndex = Random.Range(0, placeHolders.Count);
                var placeHolder = placeHolders[randomIndex];
                RemovePlaceHolder(randomIndex);
                AddPlayerAvatar(guest, placeHolder);
            }

        }

        private void RemovePlaceHolder(int index)
        {
            placeHolders.RemoveAt(index);
        }

        private AvatarShowParameters GetShowParams(PartyAvatar partyAvatar)
        {
            return AvatarShowParameters.Create(partyAvatar.placeHolder, AvatarPose.Party, null, 0);
        }

        /// <summary>
        /// The avatar comes from the party cache by guest id. If it is missing, the method logs and
        /// returns before Init, so the slot is not added to guestsInParty and no events are wired.
        /// Guests subscribe only to the open event, not the close event.
        /// </summary>
        private void AddPlayerAvatar(PartyGuestData guest, PartyAvatar partyAvatar)
        {
            var avatarData = new AvatarData();
            avatarData.SetData(guest.guestId, guest.makeupItems, guest.outfitItems);
            Debug.Log(string.Format("Adding player id {0} ({1}) ; Items = {2}", guest.guestId, guest.guestType, string.Join(", ", guest.outfitItems.Select(t => t.id).ToArray())));
            
            PlayerAvatar avatar = _cacheParty.GetAvater(guest.guestId);

            if (avatar == null)
            {
                Logger.LogError(LoggerModules.AvatarSystem, string.Format("failed to show avatar {0} in party", avatarData.PlayerId));
                return;
            }

            avatarEngine.ShowAvatar(avatar, GetShowParams(partyAvatar));
            
            avatar.Layer = Layer.Get(0);
            avatar.transform.localPosition = Vector3.zero;

            partyAvatar.Init(avatar, guest);
            guestsInParty.Add(partyAvatar);

            partyAvatar.OnOpenConversationEvent += OnOpenConversation;
            if (partyAvatar.roulette != null)
            {
                partyAvatar.roulette.OnRouletteSpinCompleteEvent += OnRouletteSpinComplete;
                partyAvatar.roulette.OnRouletteCloseEvent += OnRouletteClose;
            }

            // Same random pose offset range, 0 to 5, as the local player uses.
            avatar.JumpToRandomPoseState(Random.Range(0f, 5f));
        }

        /// <summary>
        /// The local avatar is created by the engine rather than taken from the cache, so the
        /// guest's outfit and customization items are applied to it here. This slot is stored in
        /// player, not guestsInParty, and both open and close events are relayed.
        /// </summary>
        private void AddLocalPlayerAvatar(PartyGuestData guest, PartyAvatar partyAvatar)
        {
            var avatarData = new AvatarData();
            avatarData.SetData(guest.guestId, guest.makeupItems, guest.outfitItems);
            Debug.Log(string.Format("Adding LOCAL player id {0} ({1}) ; Items = {2}", guest.guestId, guest.guestType, string.Join(", ", guest.outfitItems.Select(t => t.id).ToArray())));

            var showParameters = GetShowParams(partyAvatar);
            var avatar = avatarEngine.ShowLocalAvatar(showParameters);

            avatar.SetOutfitToDoll(avatarData.Outfit.items, null);
            avatar.SetCustomizationToDoll(avatarData.Customization.items, null);
            avatar.transform.localPosition = Vector3.zero;
            avatar.Layer = Layer.Get(0);

            partyAvatar.Init(avatar, guest);
            player = partyAvatar;

            partyAvatar.OnOpenConversationEvent += OnOpenConversation;
            partyAvatar.OnCloseConversationEvent += OnCloseConversation;
            avatar.JumpToRandomPoseState(Random.Range(0f, 5f));
        }

        /// <summary>
        /// Orders guests by their avatar's world x, so the first entry is the leftmost on screen;
        /// the local player is excluded.
        /// </summary>
        public List<PartyAvatar> GetAvatarSortedByPosX()
        {
            return guestsInParty.OrderBy(playerAvatar => playerAvatar.avatar.transform.position.x).ToList();
        }
        public void HideAllConversationBubbles()
        {
            player.conversation.Hide();
            guestsInParty.ForEach(t => t.conversation.Hide());
        }

        /// <summary>
        /// Needs at least one guest; with none, index 0 is out of range.
        /// </summary>
        public void SetRandomGuest()
        {
            talkingGuest = guestsInParty[Random.Range(0, guestsInParty.Count)];
        }

        /// <summary>
        /// Returns player when the service reports a local win. Otherwise it returns the guest
        /// whose id matches the winner's, or null when no shown guest matches.
        /// </summary>
        public PartyAvatar GetWinner()
        {
            if (partyService.DidIWin())
            {
                return player;
            }

            return guestsInParty.FirstOrDefault(item => item.data.guestId == partyService.PartyWinner.guestId);
        }

        /// <summary>
        /// Coroutine timing: the player's rank appears at 1 s, the first guest's at 2 s, and each
        /// further guest's 0.2 s later. With 5 guests the last appears at 2.8 s.
        /// </summary>
        public IEnumerator ShowRanks()
        {
            yield return new WaitForSeconds(1);
            player.ShowRank();
            yield return new WaitForSeconds(1f);
            foreach (var guest in guestsInParty)
            {
                guest.ShowRank();
                yield return new WaitForSeconds(0.2f);
            }
        }

        public void HideRanks()
        {
            guestsInParty.ForEach(guest => guest.HideRank());
            player.HideRank();
        }

        private void OnOpenConversation()
        {
            OnOpenConversationEvent();
        }

        private void OnCloseConversation()
        {
            OnCloseConversationEvent();
        }

        private void OnRouletteSpinComplete(PartyRouletteBubble obj)
        {
            OnRouletteSpinCompleteEvent(obj);
        }

        private void OnRouletteClose(PartyRouletteBubble obj)
        {
            OnRouletteCloseEvent(obj);
        }

        /// <summary>
        /// Checks guests only; the player slot's roulette is not considered.
        /// </summary>
        public bool AnyRoulettesActive()
        {
            foreach (var partyAvatar in guestsInParty)
            {
                if (partyAvatar.roulette != null && partyAvatar.roulette.IsActive)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirrors the subscriptions made in AddLocalPlayerAvatar, AddPlayerAvatar and the invite
        /// sequence. It also clears the invite handlers of whichever guest was last talking.
        /// </summary>
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            player.OnOpenConversationEvent -= OnOpenConversation;
            player.OnCloseConversationEvent -= OnCloseConversation;

            for (int i = 0; i < guestsInParty.Count; i++)
            {
                var guest = guestsInParty[i];
                guest.OnOpenConversationEvent -= OnOpenConversation;
                guest.OnCloseConversationEvent -= OnCloseConversation;

                if (guest.roulette != null)
                {
                    guest.roulette.OnRouletteSpinCompleteEvent -= OnRouletteSpinComplete;
                    guest.roulette.OnRouletteCloseEvent -= OnRouletteClose;
                }
            }

            if (talkingGuest != null)
            {
                talkingGuest.conversation.AnswerSelectedEvent -= HandleInviteFriendAnswerSelected;
                talkingGuest.conversation.layoutView.WithdrawCompleteEvent -= OnWithdrawComplete;
            }
        }

        /// <summary>
        /// Hides the engine avatars of every placed guest and of the player before the base
        /// teardown runs.
        /// </summary>
        protected override void OnDestroy()
        {
            foreach (var partyAvatar in guestsInParty)
            {
                avatarEngine.HideAvatar(partyAvatar.avatar);
                avatarEngine.HideAvatar(partyAvatar.avatar);
            }

            if (player != null)
            {
                avatarEngine.HideAvatar(player.avatar);
                avatarEngine.HideAvatar(player.avatar);
            }
            base.OnDestroy();
        }
    }
}
