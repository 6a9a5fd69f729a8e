/*
 * Parameterless signal, fitting TriggerMissionWithDelayCommand, which injects no payload.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class TriggerMissionWithDelaySignal : Signal
	{
	}
}
