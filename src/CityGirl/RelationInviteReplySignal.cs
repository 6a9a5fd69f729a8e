/*
 * Signal carrying a relation id and whether the invite was accepted.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class RelationInviteReplySignal : Signal<string, bool>
    {
        
    }
}
