/*
 * Signal carrying the trigger event name that TriggerMissionCommand appends to its config key.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class TriggerMissionSignal : Signal<string>
	{
	}
}
