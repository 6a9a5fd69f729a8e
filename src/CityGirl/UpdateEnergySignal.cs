/*
 * Dispatched by PlayerStateModel with a cloned PlayerStateData after energy updates.
 */
namespace TabTale.CityGirl
{
	using strange.extensions.signal.impl;

	public class UpdateEnergySignal : Signal<PlayerStateData>
	{
	}
}
