/*
 * Declares a signal with no payload that asks for the current outfit to be saved for a party.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class SaveCurrentOutfitForPartySignal : Signal
    {
        public SaveCurrentOutfitForPartySignal()
        {
        }
    }
}
