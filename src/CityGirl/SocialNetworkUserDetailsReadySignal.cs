/*
 * Signal delivering a user's fetched id, name and mail.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class SocialNetworkUserDetailsReadySignal : Signal<SocialUserDetails>
    {
    }
}
