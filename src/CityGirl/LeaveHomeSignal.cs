/*
 * Strange signal carrying the name of the scene to go to from home.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class LeaveHomeSignal : Signal<string>
	{}
}
