using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Carries the id of the tutorial that has just finished.
	/// </summary>
	public class TutorialFinishedSignal : Signal<string>
	{
	}

	public class TutorialProgressSignal : Signal<TutorialProgressData>
	{
	}

	/// <summary>
	/// Payload of TutorialProgressSignal: the tutorial id, the steps completed so far and the
	/// tutorial's step count.
	/// </summary>
	public class TutorialProgressData
	{
		public string id;
		public int currentSteps;
		public int totalSteps;

		public TutorialProgressData(string id, int currentSteps, int totalSteps)
		{
			this.id = id;
			this.currentSteps = currentSteps;
			this.totalSteps = totalSteps;
		}
	}

	/// <summary>
	/// Carries the index of the step that ended and the delay before the next one starts.
	/// </summary>
	public class TutorialStepEndedSignal : Signal<int, float>
	{
	}

	public class TutorialStepBackSignal : Signal
	{
	}

	public class TutorialStepInitSceneEndedSignal : Signal
	{
	}

	public class DeactivateTutorialstepSignal : Signal
	{
	}

	public class UserChangeStopTutorialSignal : Signal
	{
	}
}
