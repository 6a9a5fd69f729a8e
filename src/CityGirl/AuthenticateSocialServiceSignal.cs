/*
 * Signal type without arguments; it adds no members to Signal.
 */
using TabTale;
using strange.extensions.signal.impl;
namespace TabTale.CityGirl
{
	public class AuthenticateSocialServiceSignal : Signal
	{
	}
}
