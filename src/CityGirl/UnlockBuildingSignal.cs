/*
 * Signal carrying the structure id that UnlockBuildingCommand unlocks.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class UnlockBuildingSignal : Signal<string>
	{
	}
}
