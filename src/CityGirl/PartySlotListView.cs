/*
 * A generic view list of PartySlotView items over invitation records, with nothing added.
 */
namespace TabTale.CityGirl
{
public class PartySlotListView : GenericViewList<PartySlotView, PartyInvitationSharedData, string>
{
}
}
