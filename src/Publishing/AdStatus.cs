/*
 * Readiness of an ad: ready, not ready or unknown.
 */
namespace TabTale.Publishing
{
    using TabTale;

    public enum AdStatus
    {
        Ready,
        NotReady,
        Unknown
    }
}
