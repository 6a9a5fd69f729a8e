/*
 * Dispatched by PlayerStateModel with a cloned PlayerStateData after followers change.
 */
namespace TabTale.CityGirl
{
	using strange.extensions.signal.impl;

	public class UpdateFollowersSignal : Signal<PlayerStateData>
	{
	}
}
