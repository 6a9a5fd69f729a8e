using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace TabTale
{
    /// <summary>
    /// A marker of the framework's service interfaces.
    /// </summary>
    public interface IInterface
    {
    }

    /// <summary>
    /// Values filed under keys, several per key; a key with nothing filed gives null.
    /// </summary>
    public class Index<TKey, TValue> : DefaultingDictionary<TKey, IList<TValue>>
    {
        public void Add(TKey key, TValue value)
        {
            var list = this[key];
            if (list == null)
            {
                list = new List<TValue>();
                this[key] = list;
            }
            list.Add(value);
        }
    }

    /// <summary>
    /// Loaded resources by name; a name may hold resources of several types.
    /// </summary>
    public interface IResourceLibrary
    {
        /// <summary>
        /// The resource of the name that is a T; null if there is none.
        /// </summary>
        T GetResource<T>(string name) where T : Object;

        void AddResources(Index<string, Object> resources);

        void AddResources(IDictionary<string, Object> resources);

        void RemoveResources(IEnumerable<string> names);
    }

    public class ResourceLibrary : IResourceLibrary
    {
        private readonly Index<string, Object> _resources = new Index<string, Object>();

        public T GetResource<T>(string name) where T : Object
        {
            var list = _resources[name];
            if (list == null)
            {
                return null;
            }
            foreach (var resource in list)
            {
                var match = resource as T;
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }

        public void AddResources(Index<string, Object> resources)
        {
            foreach (var pair in resources)
            {
                foreach (var resource in pair.Value)
                {
                    Add(pair.Key, resource);
                }
            }
        }

        public void AddResources(IDictionary<string, Object> resources)
        {
            if (resources == null)
            {
                return;
            }
            foreach (var pair in resources)
            {
                Add(pair.Key, pair.Value);
            }
        }

        public void RemoveResources(IEnumerable<string> names)
        {
            foreach (var name in names)
            {
                _resources.Remove(name);
            }
        }

        private void Add(string name, Object resource)
        {
            if (resource == null)
            {
                return;
            }
            var list = _resources[name];
            if (list != null && list.Contains(resource))
            {
                return;
            }
            _resources.Add(name, resource);
        }
    }
}
