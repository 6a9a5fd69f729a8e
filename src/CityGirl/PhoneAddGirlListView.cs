/*
 * Row list for the add-girls panel. It subscribes to each row's InviteEvent when the base list
 * reports the row added and unsubscribes when the row is removed. It re-raises the row id through
 * its own InviteEvent, so the panel needs only one subscription.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class PhoneAddGirlListView : CyclicGenericViewList<PhoneAddGirlItemView, RelationSharedData, string>
    {
        #region Properties
        public event Action<string> InviteEvent = s => { };
        #endregion

        #region Private Methods
        protected override void OnItemAdded(PhoneAddGirlItemView itemView, GameObject itemGo)
        {
            base.OnItemAdded(itemView, itemGo);
            itemView.InviteEvent += OnInvite;
        }

        protected override void OnItemRemoved(PhoneAddGirlItemView itemView, GameObject itemGo)
        {
            base.OnItemRemoved(itemView, itemGo);
            itemView.InviteEvent -= OnInvite;
        }
        #endregion

        #region Event Handlers

        private void OnInvite(string id)
        {
            InviteEvent(id);
        }

        #endregion
    }
}
