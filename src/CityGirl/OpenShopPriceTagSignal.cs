/*
 * Declares a Strange signal carrying one string: ShopItemView dispatches its placeholder id on it,
 * and ShopTagView opens a tag for that id.
 */
namespace TabTale.CityGirl
{
    public class OpenShopPriceTagSignal : strange.extensions.signal.impl.Signal<string> { }
}
