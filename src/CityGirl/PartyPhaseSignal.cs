/*
 * Signal type carrying a single PartyPhase value per dispatch.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class PartyPhaseSignal: Signal<PartyPhase>
	{
	}
}
