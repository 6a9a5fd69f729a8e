/*
 * Carries a cloned PlayerStateData; SetXp sends it only when no level-up occurs.
 */
namespace TabTale.CityGirl
{
	using strange.extensions.signal.impl;

	public class UpdateXpSignal : Signal<PlayerStateData>
	{
	}
}
