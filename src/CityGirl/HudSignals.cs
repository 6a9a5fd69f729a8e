/*
 * Declares two signal types, one without payload and one carrying a bool.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class RefreshHudSignal : Signal
	{
	}
	public class EnableHudPropertyAnimSignal : Signal<bool>
	{
	}
}
