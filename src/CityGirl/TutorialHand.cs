/*
 * Drives a pointing-hand hint that is tied to one screen location, and that location picks at
 * Awake which animator trigger it fires. Show activates the hand and, for some locations,
 * reparents it under a top-level UI root. It then plays the trigger, or defers it to OnEnable if
 * the animator is not yet active. Hide fires the animator's "Close" trigger, while HideImmediate
 * and OnDisable deactivate the hand at once. LeanTween calls on this object are cancelled on hide
 * and destroy, so a pending delayed Show cannot fire later.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
  //HOW TO EXTEND:
  //1. Add location to enum
  //2. Add new animation (If needed)
  //3. Add animation trigger in GetAnimationTriggerByLocation()
  //PS: dont forget to add to the prefabs

  public class TutorialHand : MonoBehaviour
  {
    public GameObject hand;
    public Animator _anim;
    public Location handLocation;

    /// <summary>
    /// Chosen once in Awake from handLocation; changing handLocation afterwards does not change the
    /// trigger.
    /// </summary>
    private string _animationTrigger;
    /// <summary>
    /// Set when Show runs while the animator is inactive, so that OnEnable plays the animation once
    /// the object becomes active.
    /// </summary>
    private bool _waitForEnabled;

    public enum Location
    {
      ConversationCollapsed,
      ConversationAnswer,
      Navigation,
      Scroll,
      Shop,
      SelectDress,
      Rotate,
      BuyButton,
      Closet,
      CloseButton,
      ClosetDress,
      Action1,
      Action2,
      Action3,
      HomeExitDoor,
      CollectCash,
      Gym,
      Academy,
      ScrollLeft,
      MiniPhone,
      PhonePartyPlanner,
      PhonePartyWizard,
      TaskSkip,
      MissionReward,
      Selfie,
      PhoneChooseThemeHand,
      PhoneCreatePartyHand,
      ModalCollectReward,
      DailyGift,
      DailyGiftBox,
      VisitLogButton,
      ScrollDown,
      SelfiePanelDone,
      CreatePartyButton,
      CreatePartyThemeButton,
      CreatePartyCateringButton,
      CreatePartyDressCodeButton,
      CreatePartyOption,
      CreatePartyInviteFriends,
      CreatePartyClickFriend,
      CreatePartySendInvites,
      CreatePartyStartParty,
      CreatePartySetDialog,
      PhoneItem,
    }
   
    private void Awake()
    {
      _animationTrigger = GetAnimationTriggerByLocation();
    }

    /// <summary>
    /// Only five locations have their own trigger; every other location, for example Shop or
    /// BuyButton, falls back to "Tap".
    /// </summary>
    string GetAnimationTriggerByLocation()
    {
      switch(handLocation)
      {
        case Location.Rotate:
          return "SlowSlide";

        case Location.Scroll:               
          return "Slide";        

        case Location.ScrollLeft:                   
          return "SlowSlideLeft";    

        case Location.SelectDress:
           return "DressChoose";   

        case Location.ScrollDown:
          return "SlowSlideDown";

        default: 
          return "Tap";     
      }
    }

    /// <summary>
    /// Clears both the close trigger and this hand's trigger, so a trigger left pending from an
    /// earlier Show or Hide cannot fire after the new one.
    /// </summary>
    void ResetAnimTriggers()
    {
      _anim.ResetTrigger("Close");
      _anim.ResetTrigger(_animationTrigger);
    }

    /// <summary>
    /// Tries the tagged roots in a fixed order and stops at the first one the hand sits under; if
    /// none match, it falls back to the root canvas. SetParent keeps the world position, so the
    /// hand stays where it appears on screen.
    /// </summary>
    private void MoveToRootIfPossible()
    {
      if (TryToMoveToRoot("DialogContainer")) return;
      if (TryToMoveToRoot("OverlayUIRoot")) return;
      if (TryToMoveToRoot("ConnectToCamaraCanvas")) return;

      var rootCanvas = transform.GetRootCanvasTransform();
      if (rootCanvas != null)
      {
        transform.SetParent(rootCanvas, true);
      }
    }

    private bool TryToMoveToRoot(string tag)
    {
      if (transform.IsDescendantOf(tag))   
      {
        var root = GameObject.FindGameObjectWithTag(tag);
        transform.SetParent(root.transform, true);

        return true;
      }
      return false;
    }

    private bool ShouldMoveToRoot()
    {
      switch (handLocation)
      {
        case Location.ScrollDown:
        case Location.SelfiePanelDone:

        // Party
        case Location.CreatePartyOption:
        case Location.CreatePartyClickFriend:
        case Location.CreatePartySendInvites:
        case Location.CreatePartyStartParty:
        case Location.PhoneItem:
          return true;

        default:
          return false;
      }
    }

    public void Show()
    {
      hand.SetActiveSafe(true);

      if (ShouldMoveToRoot())
      {
        MoveToRootIfPossible();
      }

      if (!_anim.isActiveAndEnabled)
      {
        _waitForEnabled = true;
      }
      else
      {
        PlayAnimation();
      }
    }

    /// <summary>
    /// A zero or negative delay shows at once; otherwise any pending tween on this object is
    /// cancelled first, so calling twice keeps only the last delay.
    /// </summary>
    public void Show(float delayInSeconds)
    {
      //NOTE: Delay can also be done with LeanTween.delayedCall(), but it will cause and extra frame activation issue. 
      //NOTE: When LeanTween.delayedCall() is called, the hand will activate for a frame under the scene hierarchy and than under the particle we need
      //NOTE: The above issue will delay the animations needed for the hand
      if (delayInSeconds <= 0)
      {
        Show();
        return;
      }

      LeanTween.cancel(gameObject);
      LeanTween.delayedCall(gameObject, delayInSeconds, Show);
    }

    private void OnEnable()
    {
      if (_waitForEnabled)
      {
        PlayAnimation();
      }
    }

    private void OnDisable()
    {
      HideImmediate();
    }

    void PlayAnimation()
    {
      _waitForEnabled = false;
      ResetAnimTriggers();
      _anim.SetTrigger(_animationTrigger);
    }

    public void Hide()
    {
      LeanTween.cancel(hand.gameObject);
      // Close is only set while the animator is active in the hierarchy; otherwise the call
      // changes nothing visible.
      if (_anim.gameObject.activeInHierarchy)
      {
        _anim.ResetTrigger(_animationTrigger);
        _anim.SetTrigger("Close");
      }
    }

    public void HideImmediate()
    {
      LeanTween.cancel(gameObject);
      hand.SetActiveSafe(false);
    }

    private void OnDestroy()
    {
      LeanTween.cancel(gameObject);
    }
  }
}
