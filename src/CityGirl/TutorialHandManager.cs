/*
 * Tracks the one hand currently shown in a tutorial and looks hands up by location. Start indexes
 * the inspector-listed hands by location, but only when the scene's tutorial is active; lookups
 * that miss fall back to searching the scene's TutorialHand objects. ShowHand by id first hides
 * the previously tracked hand, so at most one hand is tracked as active. The AllHandsOfType
 * methods act on every matching hand without touching the tracked one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl
{
  public class TutorialHandManager : GameView
  {
    private TutorialHand _activeHand;
    /// <summary>
    /// Constructed with a null default, so a missing location yields null; the dictionary stays
    /// empty when the tutorial is inactive.
    /// </summary>
    private DefaultingDictionary<TutorialHand.Location, TutorialHand> _tutorialHandDict = new DefaultingDictionary<TutorialHand.Location, TutorialHand>(null);
    public List<TutorialHand> hands;

    [Inject]
    public TutorialStateModel tutorialStateModel { get; set; }

    protected override void Start()
    {
      base.Start();
			
      if (!tutorialStateModel.IsTutorialActiveInCurrentScene)
      {
        return;
      }

      if (hands == null)
      {
        hands = new List<TutorialHand>();
      }

      _tutorialHandDict = hands.ToDefaultingDictionary(item => item.handLocation, item => item);
      _activeHand = null;
    }

    public List<TutorialHand> GetAllHandsOfType(TutorialHand.Location location)
    {
      // FindObjectsOfType returns only active objects, so hands whose objects are inactive are not
      // found here.
      var hands = FindObjectsOfType<TutorialHand>();
      var handsOfType = hands.Where(hand => hand.handLocation == location).ToList();

      return handsOfType;
    }

    public void ShowAllHandsOfType(TutorialHand.Location location)
    {
      var handsOfType = GetAllHandsOfType(location);
      handsOfType.ForEach(hand => hand.Show());
    }

    public void HideAllHandsOfType(TutorialHand.Location location)
    {
      var handsOfType = GetAllHandsOfType(location);
      handsOfType.ForEach(hand => hand.HideImmediate());
    }

    public void HideActiveHand(TutorialHand.Location id)
    {
      if (_activeHand != null && _activeHand.handLocation == id)
      {
        LeanTween.cancel(_activeHand.gameObject);
        _activeHand.HideImmediate();
        _activeHand = null;
      }
    }

    public void HideAll()
    {
      foreach (var hand in hands)
      {
        hand.HideImmediate();
      }

      // Hiding hands that where instantiated during the tutorial
      var foundHands = FindObjectsOfType<TutorialHand>().ToList();
      foundHands.ForEach(hand =>
      {
        LeanTween.cancel(hand.gameObject);
        hand.HideImmediate();
      });
    }

    public void ShowHand(TutorialHand.Location id, float delay = 0)
    {
      HideActiveHand();

      // Checks the dictionary first and the scene second; if neither has a match, an error is
      // logged and no hand is left active.
      _activeHand = _tutorialHandDict[id];

      if (_activeHand == null)
      {
        _activeHand = FindHandInScene(id);
      }

      if (_activeHand == null)
      {
        Logger.LogError("TutorialHandManager: show hand (hand_id)","can't find hand at location: " + id);
        return;
      }

      // The show goes through a LeanTween call on the hand's object even when the delay is 0, so
      // HideActiveHand's cancel can stop it before it fires.
      LeanTween.delayedCall(_activeHand.gameObject, delay, _activeHand.Show);
    }

    public TutorialHand FindHandInScene(TutorialHand.Location id)
    {
      var hands = FindObjectsOfType<TutorialHand>();
      return hands.FirstOrDefault(hand => hand.handLocation == id);
    }

    public void ShowHand(TutorialHand hand)
    {
      if (hand == null)
      {
        Logger.LogError("TutorialHandManager: show hand(hand)","Hand is null");
        return;
      }

      _activeHand = hand;
      _activeHand.Show();
    }

    public TutorialHand GetHandChildOfObject(Transform t)
    {
      // Returns the first indexed hand whose direct parent is t, or null when there is none,
      // because the default pair has a null Value.
      var pair = _tutorialHandDict.FirstOrDefault(p => IsHandChildOf(t, p.Value));

      return pair.Value;
    }

    private bool IsHandChildOf(Transform t, TutorialHand hand)
    {
      return hand.transform.parent == t;
    }

    public TutorialHand GetHand(TutorialHand.Location id)
    {
      return _tutorialHandDict[id];
    }

    public void HideActiveHand()
    {
      if (_activeHand != null)
      {
        LeanTween.cancel(_activeHand.gameObject);

        _activeHand.HideImmediate();
        _activeHand = null;
      }
    }
  }
}
