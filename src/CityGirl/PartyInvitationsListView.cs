/*
 * Lists party invitation cells and forwards each cell's accept/decline and ready clicks through
 * this list's own events, so a listener subscribes once for all cells. Handlers are attached when
 * the generic list adds a cell and detached before it removes one. This keeps a removed cell from
 * raising events through this list.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class PartyInvitationsListView : GenericViewList<PartyInvitationCellView, PartyInvitationSharedData, string>
    {
        /// <summary>
        /// Empty default handlers let the forwarding methods raise these events without null
        /// checks.
        /// </summary>
        public event Action<PartyInvitationCellView, bool> OnAcceptDeclineClickEvent = (PartyInvitationCellView p, bool b) => { };
        public event Action<PartyInvitationCellView> OnClickReadyEvent = (PartyInvitationCellView p) => { };

        protected override void OnItemAdded(PartyInvitationCellView itemView, GameObject itemGo)
        {
            base.OnItemAdded(itemView, itemGo);
            itemView.OnClickedPendingEvent += OnAcceptDeclineClick;
            itemView.OnClickedReadyEvent += OnReadyClick;   
        }

        protected override void OnItemRemoved(PartyInvitationCellView itemView, GameObject itemGo)
        {
            itemView.OnClickedPendingEvent -= OnAcceptDeclineClick;
            itemView.OnClickedReadyEvent -= OnReadyClick;
            base.OnItemRemoved(itemView, itemGo);   
        }

        private void OnAcceptDeclineClick(PartyInvitationCellView itemView, bool didAccept)
        {
            OnAcceptDeclineClickEvent(itemView, didAccept);
        }

        private void OnReadyClick(PartyInvitationCellView itemView)
        {
            OnClickReadyEvent(itemView);
        }
    }
}
