/*
 * Kinds of party step, with None as the last value.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public enum PartyStepType
    {
        Theme,
        DressCode,
        Catering,
        Guests,
        None
    }
}
