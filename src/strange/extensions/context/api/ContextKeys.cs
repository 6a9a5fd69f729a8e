/*
 * Binding keys for context-level objects and dispatchers.
 */
namespace strange.extensions.context.api
{
    public enum ContextKeys
    {
		CONTEXT,
		CONTEXT_VIEW,
		CONTEXT_DISPATCHER,
		CROSS_CONTEXT_DISPATCHER
    }
}
