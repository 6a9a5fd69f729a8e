/*
 * Drives an intro character's scripted sequence around the game initializer's opening-scene
 * hand-off. Start passes the removals to the initializer and subscribes to its PreOpeningScene and
 * PostOpeningScene events. Before the opening scene the background music fades out, and after it
 * the fade-out trigger is toggled; each handler unsubscribes itself, so it runs once. Animation
 * events and the UI button are routed through a table of handlers keyed by name, which Awake
 * fills. Subclasses override OnFreezablePointReached and OnActionEnded, and must call the base if
 * they override Awake.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using System.Collections.Generic;
using System;

namespace TabTale
{
[RequireComponent(typeof(Animator))]
public class BaseIntroGirlController : MonoBehaviour
{
    public GameObject[] removals;

    protected IGameInitializer _gameInitializer;
    public TriggerHappy fadeOutTrigger;
	public AudioSource backgroundMusic;
	public float musicFadeoutTime = 3.0f;
    [ReadOnlyAttribute]
    public bool waitingForAck;

	/// <summary>
	/// Built with a do-nothing action as its default; keys are event names and values wrap the
	/// registered handlers.
	/// </summary>
	private DefaultingDictionary<string, System.Action> _eventHandlers = new DefaultingDictionary<string, System.Action>(()=>{return;});

    public string allowNextPhaseEventName = "NextPhase";
    public string actionEndedEventName = "ActionEnded";

    protected virtual void OnPreOpeningScene()
    {
        _gameInitializer.PreOpeningScene -= OnPreOpeningScene;
		if (backgroundMusic != null)
				StartCoroutine(FadeOutMusic());
    }

	IEnumerator FadeOutMusic()
	{
		// A zero fade time stops the music at once, which also keeps the division below from
		// dividing by zero.
		if (musicFadeoutTime == 0.0f)
		{
            backgroundMusic.Stop();
            yield break;
		}

		var startVolume = backgroundMusic.volume;
		var startTime = Time.realtimeSinceStartup;
		// Linear fade on real time, ignoring Time.timeScale: with startVolume 0.8 and 3 s, volume
		// is 0.4 after 1.5 s and clamps to 0 at 3 s, which ends the loop.
		while (backgroundMusic.volume > 0.0f)
		{
			var dt = Time.realtimeSinceStartup - startTime;
			var f = dt / musicFadeoutTime;
			backgroundMusic.volume = Mathf.Max((1 - f) * startVolume,0.0f);
			yield return null;
		}

		backgroundMusic.Stop();
	}
	
    private void Start()
    {
        _gameInitializer = GameApplication.GameInitializer;
        if (_gameInitializer == null)
        {
            Logger.LogWarning(LoggerModules.InitSequence,string.Format("{0} found no GameInitializer",name));
            return;
        }

        if (removals != null)
        {
            _gameInitializer.AddRemovals(removals);
        }

        _gameInitializer.PreOpeningScene += OnPreOpeningScene;
        _gameInitializer.PostOpeningScene += OnPostOpeningScene;

    }

    protected virtual void OnPostOpeningScene()
    {
        if (fadeOutTrigger != null)
            fadeOutTrigger.OnToggle();
        _gameInitializer.PostOpeningScene -= OnPostOpeningScene;
    }
    public virtual IEnumerator OnButtonPressed(int buttonIndex)
    {
        yield break;
    }


    protected void AddEventHandler(System.Action handler, string eventName)
    {
		_eventHandlers[eventName]=()=>{handler.Invoke();};
    }


    protected virtual void OnAnimationEvent(AnimationEvent animationEvent)
    {
        _eventHandlers[animationEvent.stringParameter].Invoke();
    }

    public void ButtonClicked()
    {
        _eventHandlers["NextPhase"].Invoke();
    }

    protected virtual void OnActionEnded()
    {
    }

    protected virtual void Awake()
    {
        AddEventHandler(OnFreezablePointReached, allowNextPhaseEventName);
        AddEventHandler(OnActionEnded, actionEndedEventName);
    }

    protected virtual void OnFreezablePointReached()
    { }
}
}
