/*
 * Signal carrying a per-mille loss and a reason text, dispatched by the mission and style-meter
 * failure commands.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class LoseFollowersRequestSignal : Signal<int, string>
	{
	}
}
