/*
 * How the app resumed: none, resume, new session or restart.
 */
namespace TabTale.Plugins.PSDK
{
    public enum AppLifeCycleResumeState
    {
        ALCRS_NONE,
        ALCRS_RESUME,
        ALCRS_NEW_SESSION,
        ALCRS_RESTART_APP
    }
}
