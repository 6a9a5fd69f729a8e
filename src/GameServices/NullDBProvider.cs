/*
 * Stands in for a game database without storing anything. Created models are never kept, lookups
 * find nothing and Save does nothing, so every call sees an empty store. Repositories are still
 * cached, keyed by the type's short name rather than the Type, and each is a NullRepository with
 * the same empty behaviour.
 */
using System;
using System.Collections.Generic;


namespace TabTale.GameServices
{
    public class NullDBProvider : IGameDB
    {
        IDictionary<string, IRepository> _repositories = new Dictionary<string, IRepository>();

        public NullDBProvider()
        {
        }

        public IRepository<T> GetRepository<T>() where T : DataModel, new()
        {
            IRepository repository;
            if (!_repositories.TryGetValue(typeof(T).Name, out repository))
            {
                repository = new NullRepository<T>();
                _repositories[typeof(T).Name] = repository;
            }

            return repository as IRepository<T>;
        }

        public void Save()
        {
        }

        public T Create<T>() where T : DataModel, new()
        {
            return new T();
        }

        public T Get<T>(string id) where T : DataModel, new()
        {
            return null;
        }

        public ICollection<T> Get<T>() where T : DataModel, new()
        {
            return new List<T>();
        }

        /// <summary>
        /// Each call builds a separate instance, since Get&lt;T&gt;() is always empty.
        /// </summary>
        public T GetOrCreate<T>() where T : DataModel, new()
        {
            return new T();
        }

        public ITask GetInitializer(IServiceResolver resolver)
        {
            return resolver.TaskFactory.FromEnumerableAction(Init, "NullDBProvider");
        }

        /// <summary>
        /// Yields nothing, so initialization completes at once.
        /// </summary>
        System.Collections.IEnumerator Init()
        {
            yield break;
        }

        class NullRepository<T> : IRepository<T> where T : DataModel
        {
            public NullRepository()
            {                
            }            

            public T Get(string key)
            {
                return null;
            }

            /// <summary>
            /// Unlike the provider's Create, which builds a model, this returns null.
            /// </summary>
            public T Create()
            {
                return null;
            }

            public ICollection<T> Get()
            {
                return new List<T>();
            }

            public void Save()
            {
            }

            public Type Type
            {
                get { return typeof(T); }
            }
        }
    }
}
