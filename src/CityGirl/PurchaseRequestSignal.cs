/*
 * Signal carrying a cost list and an item type, matching PurchaseCommand.
 */
namespace TabTale.CityGirl
{
    using strange.extensions.signal.impl;
    using System.Collections.Generic;

    public class PurchaseRequestSignal : Signal<List<CostData>, string> {}
}
