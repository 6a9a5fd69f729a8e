using strange.extensions.signal.impl;

//signal that is dispatched when a category is selected in the scroll

namespace TabTale.CityGirl
{
    /// <summary>
    /// Carries the id of the selected category.
    /// </summary>
    public class CategorySelectedSignal : Signal<string>
    {

    }
}
