/*
 * Outcome of showing an ad, with rewarded and unrewarded views kept apart.
 */
namespace TabTale.Publishing
{
    public enum ShowAdResult
    {
        Failure,
        NoAd,
        Rewarded,
        Unrewarded
    }
}
