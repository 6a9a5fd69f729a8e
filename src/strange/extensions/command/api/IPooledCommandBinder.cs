using strange.extensions.command.api;
using strange.extensions.pool.api;

namespace strange.extensions.command.api
{
    public interface IPooledCommandBinder
    {
        /// <summary>
        /// Returns the pool as IPool&lt;T&gt;; usePooling can be changed at run
        /// time.
        /// </summary>
        IPool<T> GetPool<T>();

        bool usePooling { get; set; }
    }
}
