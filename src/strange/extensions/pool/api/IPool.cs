/*
 * Typed pool that is also a managed list and hands out instances.
 */
using strange.framework.api;

namespace strange.extensions.pool.api
{
	public interface IPool<T> : strange.extensions.pool.api.IPool, strange.framework.api.IManagedList
	{
		T GetInstance();
	}
}
