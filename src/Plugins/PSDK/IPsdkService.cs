/*
 * Base for PSDK services, each of which implements psdkStartedEvent.
 */
namespace TabTale.Plugins.PSDK
{
    public interface IPsdkService
    {
        void psdkStartedEvent();
    }
}
