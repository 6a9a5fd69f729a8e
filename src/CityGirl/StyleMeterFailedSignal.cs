/*
 * Parameterless signal, fitting StyleMeterFailedCommand, which injects no payload.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class StyleMeterFailedSignal : Signal
	{
	}
}
