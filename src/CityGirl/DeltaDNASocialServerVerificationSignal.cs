/*
 * Signal type carrying a social network value and a bool.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class DeltaDNASocialServerVerificationSignal: Signal<SocialStateData.Network, bool>
	{
	}
}
