/*
 * Signal carrying a mission id and whether it succeeded, dispatched by EndMissionCommand.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class MissionCompleteSignal : Signal <string, bool>
	{
	}
}
