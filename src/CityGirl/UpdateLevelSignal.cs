/*
 * Carries a cloned PlayerStateData and the energy refilled on level-up, which is 0 from
 * DebugSetLevel.
 */
namespace TabTale.CityGirl
{
	using strange.extensions.signal.impl;

	public class UpdateLevelSignal : Signal<PlayerStateData, int>
	{
	}
}
