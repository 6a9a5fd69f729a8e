using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
	/// <summary>
	/// How much the work of a sequence phase takes from the frame: Blocking work holds the player's
	/// side (the intro waits for the phase to end), Low work runs beside it.
	/// </summary>
	public enum BackgroundActivityLevel
	{
		Low,
		Blocking
	}

	/// <summary>
	/// What a phase asks of the player's side: Interactive phases are the hold points the init
	/// sequence hands over to the intro (a Blocking background), the others run in the background.
	/// </summary>
	public enum ActivityLevel
	{
		Background,
		Interactive
	}

	/// <summary>
	/// A named step of a phased sequence (GameApplication.Init, scene loading). A sequence yields
	/// the same phase object for as long as the phase lasts.
	/// </summary>
	public interface ISequencePhase
	{
		string Name { get; }

		ActivityLevel ActivityLevel { get; }
	}

	/// <summary>
	/// The kind of this run, from the stored build id of the last run and this build's stamp.
	/// </summary>
	public enum SessionType
	{
		Normal,
		FirstOnDevice,
		Update
	}

	/// <summary>
	/// The object that runs the start of the game (BaseGameInitializer and its init sequences),
	/// as the intro and the commands see it.
	/// </summary>
	public interface IGameInitializer
	{
		IEnumerator SignalContinue();

		void Skip();

		bool SkipEnabled { get; }

		bool Done { get; }

		SessionType SessionType { get; }

		void AddRemovals(IEnumerable<GameObject> removals);

		void SetOpeningScene(string sceneName);

		event Action<string> OpeningSceneRequested;

		event Action PreOpeningScene;

		event Action PostOpeningScene;
	}
}
