/*
 * Signal types for avatar positioning. Only AvatarDestinationSignal and ChaseDestinationSignal
 * carry payloads.
 */
namespace TabTale.CityGirl
{
    using strange.extensions.signal.impl;

    public class AvatarDestinationSignal : Signal<AvatarPositioning.PositionSignalData>
    {
    }

    public class AvatarReachedDestinationSignal : Signal
    {
    }

    public class WaitForAvatarInDestination : Signal
    {
    }

    public class ChaseDestinationSignal : Signal<bool>
    {
    }
}
