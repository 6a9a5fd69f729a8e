/*
 * A generic list of guest items for the invite screen. It forwards each item's click through
 * OnClickedEvent and can enable or disable every item at once. Click handlers are attached as
 * items are added and detached before they are removed. ChangeAvailability passes its flag to each
 * item, and the flag affects only guests who are not yet invited.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl
{
public class PartyInviteGuestsListView : GenericViewList<PartyInvitationItemView, RelationSharedData, string>
{
    public event Action<PartyInvitationItemView> OnClickedEvent = (PartyInvitationItemView p) => {};

    protected override void OnItemAdded(PartyInvitationItemView itemView, GameObject itemGo)
    {
        base.OnItemAdded(itemView, itemGo);
        itemView.ClickedEvent += OnInvitationItemClicked;
    }

    protected override void OnItemRemoved(PartyInvitationItemView itemView, GameObject itemGo)
    {
        itemView.ClickedEvent -= OnInvitationItemClicked;
        base.OnItemRemoved(itemView, itemGo);
    }

    private void OnInvitationItemClicked(PartyInvitationItemView itemView)
    {
        OnClickedEvent(itemView);
    }
    
    public void ChangeAvailability(bool enabled)
    {
        foreach (var itemView in _itemList)
        {
            itemView.ChangeAvailability(enabled);
        }
    }
}
}
