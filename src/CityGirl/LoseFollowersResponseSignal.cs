/*
 * Signal carrying the number of followers actually lost and the reason, dispatched by
 * LoseFollowersCommand.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class LoseFollowersResponseSignal : Signal<int, string>
	{
	}
}
