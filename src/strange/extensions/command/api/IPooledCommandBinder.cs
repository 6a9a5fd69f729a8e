/*
 * Binder contract giving per-type command pools and a pooling on/off switch.
 */
using strange.extensions.command.api;
using strange.extensions.pool.impl;

namespace strange.extensions.command.api
{
    public interface IPooledCommandBinder
    {
        Pool<T> GetPool<T>();

        bool usePooling { get; set; }
    }
}
