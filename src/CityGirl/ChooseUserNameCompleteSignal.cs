/*
 * Signal carrying the chosen user name string once the choice is confirmed.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class ChooseUserNameCompleteSignal : Signal<string>
    {
        public ChooseUserNameCompleteSignal ()
        {
        }
    }
}
