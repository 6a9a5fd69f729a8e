/*
 * Levels returned by asset and bundle queries and passed to fetch and prepare calls.
 */
namespace TabTale.AssetManagement
{
    public enum Availability
    {
        Remote,
        LocalArchived,
        Local,
        Memory,
    }
}
