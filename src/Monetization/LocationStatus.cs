/*
 * Load outcome for a monetization location: loaded, failed or unknown.
 */
namespace TabTale.Monetization
{
    public enum LocationStatus
    {
        Loaded,
        Failed,
        Unknown
    }
}
