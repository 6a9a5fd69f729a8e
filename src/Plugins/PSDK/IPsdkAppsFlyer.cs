/*
 * AppsFlyer service contract for reporting a purchase price and currency.
 */
namespace TabTale.Plugins.PSDK
{
    public interface IPsdkAppsFlyer : IPsdkService
    {
        void ReportPurchase(string price, string currency);

        IPsdkAppsFlyer GetImplementation();
    }
}
