/*
 * Parameterless signal the notification manager dispatches once its queue is empty.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class NotificaitonAnimationDone : Signal
    {
        
    }
}
