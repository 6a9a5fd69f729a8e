/*
 * Signal carrying whether a rewarded video ended with a reward (true) or not (false).
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class VideoAdCompleteSignal : Signal<bool>
    {
        public VideoAdCompleteSignal()
        {
        }
    }
}
