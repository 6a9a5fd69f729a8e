/*
 * Signal carrying a zoom factor: the original camera size divided by the current size.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class ZoomChangedSignal : Signal<float>
	{  
	}
}
