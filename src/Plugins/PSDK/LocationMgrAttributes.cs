/*
 * Location manager attribute constants: 0 for no source, 1 for source exists, 2 for playing music.
 */
namespace TabTale.Plugins.PSDK
{
    public static class LocationMgrAttributes
    {
        public const long LOCATION_MGR_ATTR_NO_SOURCE = 0L;
        public const long LOCATION_MGR_ATTR_SOURCE_EXIST = 1L;
        public const long LOCATION_MGR_ATTR_PLAYING_MUSIC = 2L;
    }
}
