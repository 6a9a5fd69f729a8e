/*
 * Base Unity component for services: GetInitializer keeps the resolver's task factory and returns
 * a task that runs the overridable InitService coroutine, which stores the resolver for subclasses
 * to use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public class MonoService : MonoBehaviour, IService
    {
        protected ITaskFactory _taskFactory;
        protected IServiceResolver _serviceResolver;
        
        public ITask GetInitializer(IServiceResolver serviceResolver)
        {
            _taskFactory = serviceResolver.TaskFactory;
            // InitService runs only when the returned task executes, so _serviceResolver stays
            // null until then.
            return _taskFactory.FromEnumerableAction(() => InitService(serviceResolver), "MonoService");
        }

        protected virtual IEnumerator InitService(IServiceResolver resolver)
        {
            _serviceResolver = resolver;
            yield break;
        }
    }
}
