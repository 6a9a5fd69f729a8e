/*
 * Shows one possible guest in the invite list, with name, profile picture, level and a status
 * icon, and reports clicks through ClickedEvent. A guest is either Available or Invited. Invited
 * guests show the invited sprite, enabled. Available guests show the available sprite, enabled or
 * disabled according to _isEnabled. MarkAsInvited and MarkAsUninvited both re-enable the item, and
 * SetData resets the state to Available and redraws.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
public class PartyInvitationItemView : GameView, IIdentifiable<string>, IGenericListData<RelationSharedData>
{
    private enum State
    {
        Available,
        Invited
    }
    
    [Inject]
    public ISocialNetworkService socialNetwork { get; set; }

    public Image guestRank;
    public Text guestLevel;
    public FriendStatusIconView statusIcon;
    
    public FacebookProfilePicView profilePicView;
    public FacebookNameView nameView;
    
    private RelationSharedData _data;
    private State _state;
    private bool _isEnabled;
    private Color _orgStatusIconColor;
    
    public event Action<PartyInvitationItemView> ClickedEvent = (PartyInvitationItemView i) => { };

    public RelationSharedData Data
    {
        get { return _data; }
    }

    public void OnClicked()
    {
        ClickedEvent(this);
    }

    public void MarkAsInvited()
    {
        _state = State.Invited;
        _isEnabled = true;
        UpdateStatusIcon();
    }
    
    public void MarkAsUninvited()
    {
        _state = State.Available;
        _isEnabled = true;
        UpdateStatusIcon();
    }
    
    public void ChangeAvailability(bool enabled)
    {
        // Only available guests take the new flag, so a guest who is already invited keeps the
        // enabled look.
        if (_state == State.Available)
        {
            _isEnabled = enabled;
        }
        
        UpdateStatusIcon();
    }

    public void SetData(RelationSharedData data)
    {
        _data = data;
        // SetData leaves _isEnabled as it was. On a new item it is false, so the icon shows
        // disabled until ChangeAvailability(true) or a Mark call.
        _state = State.Available;
        SetName(data);
        SetLevel();
        UpdateStatusIcon();
    }
    
    private void SetLevel()
    {
        guestLevel.text = "Level " + _data.level.ToString();
    }
    
    private void SetName(RelationSharedData data)
    {
        // The profile picture is requested only in the Facebook branch. Otherwise the stored name
        // is shown as it is.
        if (!string.IsNullOrEmpty(data.facebookId) && socialNetwork.IsLoggedInAndVerified) 
        {
            profilePicView.RequestProfilePic(data.facebookId);
            nameView.uiName.text = "loading...";
            nameView.RequestUserName(data.facebookId, data.name);
        }
        else
        {
            nameView.uiName.text = data.name;
        }
    }
    
    private void UpdateStatusIcon()
    {
        switch (_state)
        {
            case State.Available:
                statusIcon.SetAvaialable();
                if (_isEnabled)
                {
                    statusIcon.SetEnabled();
                }
                else
                {
                    statusIcon.SetDisabled();
                }
                break;
            case State.Invited:
                statusIcon.SetInvited();
                statusIcon.SetEnabled();
                break;
        }
    }
    
    public string GetId()
    {
        return _data.GetId();
    }
    
    public bool Identify(string other)
    {
        return GetId() == other;
    }
}
}
