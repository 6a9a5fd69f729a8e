/*
 * Declares three parameterless signals that PartyInvitationSharedModel dispatches for party
 * notifications.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class PartyInvitationNotificationSignal : Signal {}
    public class PartyIsReadyNotificationSignal : Signal {}
    public class PartyBadgeUpdateSignal : Signal {}
}
