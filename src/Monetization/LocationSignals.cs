/*
 * Declares the Strange signals that ask for an ad location or a rewarded ad to be shown, query
 * their status and report it. A helper treats only the Loaded status as ready.
 */
using strange.extensions.signal.impl;

namespace TabTale.Monetization
{
    public static class LocationStatusExtensions
    {
        public static bool IsReady(this LocationStatus status)
        {
            switch (status)
            {
                case LocationStatus.Loaded:
                    return true;
                default:
                    return false;
            }
        }
    }

    public class ShowLocationSignal : Signal<string> { }

    public class ShowRewardedAdSignal : Signal { }

    public class RewardedAdWillShowSignal : Signal { }

    /// <summary>
    /// Reports a location name together with its status.
    /// </summary>
    public class LocationStatusSignal : Signal<string, LocationStatus> { }

    public class QueryLocationSignal : Signal<string> { }

    public class RewardedAdStatusSignal : Signal<LocationStatus> { }

    public class QueryRewardedAdSignal : Signal { }
}
