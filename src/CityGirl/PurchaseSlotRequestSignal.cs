/*
 * Signal carrying a cost list, which PurchaseSlotCommand injects as costData.
 */
namespace TabTale.CityGirl
{
    using strange.extensions.signal.impl;
    using System.Collections.Generic;

    public class PurchaseSlotRequestSignal : Signal<List<CostData>>{}
}
