/*
 * Signal type carrying one PartyData per dispatch.
 */
using strange.extensions.signal.impl;
using TabTale;

namespace TabTale.CityGirl
{
	public class PartyCreatedSignal: Signal<PartyData>
	{
	}
}
