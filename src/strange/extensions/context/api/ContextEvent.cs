/*
 * Context lifecycle events, with START as the only value.
 */
namespace strange.extensions.context.api
{
    public enum ContextEvent
    {
        START
    }
}
