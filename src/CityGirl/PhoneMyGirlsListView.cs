/*
 * Row list for the My Girls panel that relays four row events (remove, visit, invite reply and
 * invite) through list-level events with the same arguments. Handlers are attached when the base
 * list reports a row added and detached when it reports one removed. Each row therefore stays
 * subscribed only while it is in the list.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class PhoneMyGirlsListView : CyclicGenericViewList<PhoneMyGirlsItemView, RelationSharedData, string>
    {
        #region Properties
        /// <summary>
        /// No-op initial delegates let the relays raise these events even before the panel
        /// subscribes.
        /// </summary>
        public event Action<string> VisitContactEvent = s => { };
        public event Action<string> RemoveContactEvent = s => { };
        public event Action<string, bool> InviteReplyEvent = (s, b) => { };
        public event Action<string> InviteEvent = s => { };
        #endregion

        #region Private Methods
        protected override void OnItemAdded(PhoneMyGirlsItemView itemView, GameObject itemGo)
        {
            base.OnItemAdded(itemView, itemGo);
            itemView.RemoveEvent += OnRemove;
            itemView.VisitEvent += OnVisit;
            itemView.InviteReplyEvent += OnInviteReply;
            itemView.InviteEvent += OnInvite;
        }

        protected override void OnItemRemoved(PhoneMyGirlsItemView itemView, GameObject itemGo)
        {
            base.OnItemRemoved(itemView, itemGo);
            itemView.RemoveEvent -= OnRemove;
            itemView.VisitEvent -= OnVisit;
            itemView.InviteReplyEvent -= OnInviteReply;
            itemView.InviteEvent -= OnInvite;
        }
        #endregion

        #region Event Handlers
        private void OnRemove(string id)
        {
            RemoveContactEvent(id);
        }

        private void OnVisit(string id)
        {
            VisitContactEvent(id);
        }

        /// <summary>
        /// The bool passes through untouched; the panel dispatches it as the accept-or-decline
        /// flag.
        /// </summary>
        private void OnInviteReply(string id, bool b)
        {
            InviteReplyEvent(id, b);
        }

        private void OnInvite(string id)
        {
            InviteEvent(id);
        }
        #endregion
    }
}
