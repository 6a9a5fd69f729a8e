/*
 * Signal type carrying a string and a bool per dispatch.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class RespondToPartyInviteSignal: Signal<string, bool>
	{
	}
}
