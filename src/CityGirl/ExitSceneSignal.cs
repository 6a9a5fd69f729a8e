/*
 * Parameterless Strange signal; dispatching it passes no data to listeners.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class ExitSceneSignal : Signal
	{}
}
