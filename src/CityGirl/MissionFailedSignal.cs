/*
 * Parameterless signal, fitting MissionFailedCommand, which injects no payload of its own.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class MissionFailedSignal : Signal
	{
	}
}
