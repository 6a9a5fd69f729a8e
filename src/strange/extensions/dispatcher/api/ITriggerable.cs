/*
 * Targets that accept a triggered payload by type or by key and return a bool.
 */
namespace strange.extensions.dispatcher.api
{
    public interface ITriggerable
    {
        bool Trigger<T>(object data);
        bool Trigger(object key, object data);
    }
}
