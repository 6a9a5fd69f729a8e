/*
 * Declares signals that carry a building's state when a sale timer starts or stops and when a sale
 * is collected.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class BuildingSaleTimerStartSignal : Signal<BuildingStateData> { }
	public class BuildingSaleTimerStopSignal : Signal<BuildingStateData> { }
	public class BuildingCollectSignal : Signal<BuildingStateData> { }	
}
