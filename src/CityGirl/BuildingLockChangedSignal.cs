/*
 * Parameterless signal that UnlockBuildingCommand dispatches after it unlocks a building in the
 * map model.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class BuildingLockChangedSignal : Signal
	{
	}
}
