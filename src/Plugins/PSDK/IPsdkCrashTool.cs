/*
 * Crash tool contract for adding and clearing breadcrumbs.
 */
namespace TabTale.Plugins.PSDK
{
    public interface IPsdkCrashTool : IPsdkService
    {
        void AddBreadCrumb(string crumb);
        void ClearAllBreradCrumbs();

        IPsdkCrashTool GetImplementation();
    }
}
