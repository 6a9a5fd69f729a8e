/*
 * The base phone panel attaches listeners in OnEnable and detaches them in OnDisable. OpenPanel
 * calls the OnOpenPanel hook, and HandleBackButtonPress returns false unless a subclass overrides
 * it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TabTale.CityGirl
{
public class PhonePanelView : GameView, IPhonePanel
{
    public GameObject backButton;

    public void OpenPanel()
    {
        OnOpenPanel();
    }

    public virtual bool HandleBackButtonPress()
    {
        return false;
    }

    protected virtual void OnEnable()
    {
        AddListeners();
    }

    protected virtual void OnDisable()
    {
        RemoveListeners();
    }

    protected virtual void AddListeners()
    {
    }

    protected virtual void RemoveListeners()
    {
    }

    protected virtual void OnOpenPanel()
    {
    }
		
    public void HideBackButton ()
    {
        backButton.SetActiveSafe (false);
    }
}
}
