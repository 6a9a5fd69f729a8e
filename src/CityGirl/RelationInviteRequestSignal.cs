/*
 * Signal carrying an id, a message flag and player state, matching RelationInviteCommand.
 */
namespace TabTale.CityGirl
{
	using strange.extensions.signal.impl;

    public class RelationInviteRequestSignal : Signal<string, bool, PlayerStateData>{}
}
