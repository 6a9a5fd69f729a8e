/*
 * Parameterless signal marking that the style meter was closed.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class StyleMeterClosedSignal : Signal
	{
		public StyleMeterClosedSignal ()
		{
		}
	}
}
