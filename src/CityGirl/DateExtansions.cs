/*
 * Enums for expiry outcomes and date-time precision levels from day to second.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public enum ExpiryResult
    {
        Expired,
        Extended,
        Bought
    }

    public enum DateTimePrecision
    {
        Day,
        Hour,
        Minute,
        Second
    }
}
