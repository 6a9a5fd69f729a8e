/*
 * Signal that carries a contact id and that contact's relation status.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class RelationUpdateDisplayedSignal : Signal<string,RelationStatus>
    {
        
    }
}
