/*
 * Parameterless Strange signal carrying no payload to its listeners.
 */
using strange.extensions.signal.impl;
using TabTale;

namespace TabTale.CityGirl
{
	public class FirstSceneStartedSignal : Signal
	{}
}
