/*
 * Declares a signal that carries one outfit pack config together with a bool.
 */
namespace TabTale.CityGirl
{
    public class ShowSuggestedOutfitSignal: strange.extensions.signal.impl.Signal<OutfitPackConfigData, bool>
    {
    }
}
