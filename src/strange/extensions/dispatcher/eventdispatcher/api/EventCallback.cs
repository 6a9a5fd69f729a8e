/*
 * Callback type that receives an event payload.
 */
namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public delegate void EventCallback(IEvent payload);
}
