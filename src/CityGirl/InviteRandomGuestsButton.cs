/*
 * Drives a button that invites random guests once. Clicking while enabled marks the button
 * invited, shows the invited icon and raises OnClickEvent. After that, ToggleEnabled is ignored,
 * so the icon keeps its state. Before that, ToggleEnabled switches the icon tint and decides
 * whether clicks do anything. Awake starts the button enabled and not invited.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
[RequireComponent(typeof(Button))]
public class InviteRandomGuestsButton : MonoBehaviour
{
    public FriendStatusIconView statusIcon;
    public Text text;
	public TutorialHand hand;
    
    private bool _isEnabled;
    private bool _isInvited;
    
	public event Action OnClickEvent = () => { };
    
    private void Awake()
    {
        _isInvited = false;
        _isEnabled = true;
        ToggleEnabled(true);
    }
    
    public void SetText(string str)
    {
        text.text = str;
    }

    public void OnClick()
    {
		if (_isEnabled)
		{
			_isInvited = true;
			statusIcon.SetInvited();
			OnClickEvent();
        }
    }
	
	public void ToggleTutorialHand(bool show)
	{
		if (show)
		{
			hand.Show();
		}
		else
		{
			hand.Hide();
		}
	}
	
    public void ToggleEnabled(bool enabled)
    {
        if (_isInvited)
            return;
        
        _isEnabled = enabled;
        
        if (!_isEnabled)
        {
            statusIcon.SetDisabled();
        }
        else
        {
            statusIcon.SetEnabled();
        }
    }
}
}
