/*
 * Switches a friend's status icon between the available and invited sprites, and tints it with one
 * fixed colour when enabled and another when disabled. Start caches the Image and resets the icon
 * to available and enabled. Each setter does nothing until Start has cached the Image, so calls
 * made before then have no effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
[RequireComponent(typeof(Image))]
public class FriendStatusIconView : MonoBehaviour
{
    private Image _img;
    
    public Sprite invitedSprite;
    public Sprite availableSprite;
    
    private Color _enabledColor = ColorUtils.HexToColor("88c321");
    private Color _diabledColor = ColorUtils.HexToColor("4a4a4a");
    
    private void Start()
    {
        _img = GetComponent<Image>();
        
        SetAvaialable();
        SetEnabled();
    }
    
    public void SetAvaialable()
    {
        if (_img != null)
        {
            _img.sprite = availableSprite;
        }
    }
    
    public void SetInvited()
    {
        if (_img != null)
        {
            _img.sprite = invitedSprite;
        }        
    }

    public void SetDisabled()
    {
        if (_img != null)
        {
            _img.color = _diabledColor;
        }          
    }
    
    public void SetEnabled()
    {
        if (_img != null)
        {
            _img.color = _enabledColor;
        }        
    }
}
}
