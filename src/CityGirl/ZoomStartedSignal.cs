/*
 * Parameterless signal raised when an animated zoom begins, before its tween starts.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class ZoomStartedSignal : Signal
	{  
	}
}
