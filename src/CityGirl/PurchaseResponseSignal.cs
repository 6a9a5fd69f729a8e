/*
 * Carries PurchaseCommand's result: true when charged or free, false otherwise.
 */
namespace TabTale.CityGirl
{
    using strange.extensions.signal.impl;

    public class PurchaseResponseSignal : Signal<bool>{}
}
