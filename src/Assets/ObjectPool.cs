using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// The object pool service, a component of the application object: ready instances of
    /// prefabs (by resource path) that are handed out and taken back instead of made and
    /// destroyed. Free instances wait inactive under the pool; a prefab that is not there gives
    /// blank placeholder instances.
    /// </summary>
    public class ObjectPool : MonoService
    {
        private readonly Dictionary<string, List<GameObject>> _free = new Dictionary<string, List<GameObject>>();
        private readonly Dictionary<GameObject, string> _pathOf = new Dictionary<GameObject, string>();
        private readonly Dictionary<GameObject, string> _prefabKeys = new Dictionary<GameObject, string>();
        private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        private int _prefabCount;

        /// <summary>
        /// Makes count more free instances of the prefab at the path.
        /// </summary>
        public void AddToPool(string path, int count)
        {
            var free = FreeList(path);
            for (int i = 0; i < count; i++)
            {
                var instance = Create(path);
                Park(instance);
                free.Add(instance);
            }
        }

        /// <summary>
        /// The same, for a prefab the caller holds (pooled under a key of its own).
        /// </summary>
        public void AddToPool(GameObject prefab, int count)
        {
            AddToPool(PrefabKey(prefab), count);
        }

        public bool IsInPool(string path)
        {
            return _free.ContainsKey(path);
        }

        /// <summary>
        /// A free instance of the path, active, at the root; a new one when none is free.
        /// </summary>
        public GameObject Allocate(string path)
        {
            var free = FreeList(path);
            GameObject instance = null;
            while (free.Count > 0 && instance == null)
            {
                instance = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
            if (instance == null)
            {
                instance = Create(path);
            }
            instance.transform.SetParent(null, false);
            instance.SetActive(true);
            return instance;
        }

        public GameObject Allocate(GameObject prefab)
        {
            return Allocate(PrefabKey(prefab));
        }

        /// <summary>
        /// Takes an instance back; one the pool did not make is destroyed.
        /// </summary>
        public void Release(GameObject instance)
        {
            if (instance == null)
            {
                return;
            }
            string path;
            List<GameObject> free;
            if (!_pathOf.TryGetValue(instance, out path) || !_free.TryGetValue(path, out free))
            {
                _pathOf.Remove(instance);
                Destroy(instance);
                return;
            }
            Park(instance);
            if (!free.Contains(instance))
            {
                free.Add(instance);
            }
        }

        internal bool Owns(GameObject instance)
        {
            string path;
            return instance != null && _pathOf.TryGetValue(instance, out path) && _free.ContainsKey(path);
        }

        /// <summary>
        /// Destroys the free instances of the path and forgets it; instances handed out are
        /// destroyed when they come back.
        /// </summary>
        public void RemoveFromPool(string path)
        {
            List<GameObject> free;
            if (!_free.TryGetValue(path, out free))
            {
                return;
            }
            _free.Remove(path);
            foreach (var instance in free)
            {
                _pathOf.Remove(instance);
                if (instance != null)
                {
                    Destroy(instance);
                }
            }
        }

        /// <summary>
        /// Destroys one instance the pool made, free or handed out; given a prefab pooled by
        /// AddToPool/Allocate(GameObject), forgets that prefab as RemoveFromPool(path) does.
        /// </summary>
        public void RemoveFromPool(GameObject instance)
        {
            if (instance == null)
            {
                return;
            }
            string key;
            if (_prefabKeys.TryGetValue(instance, out key))
            {
                RemoveFromPool(key);
                _prefabKeys.Remove(instance);
                _prefabs.Remove(key);
                return;
            }
            string path;
            if (_pathOf.TryGetValue(instance, out path))
            {
                _pathOf.Remove(instance);
                List<GameObject> free;
                if (_free.TryGetValue(path, out free))
                {
                    free.Remove(instance);
                }
            }
            Destroy(instance);
        }

        private List<GameObject> FreeList(string path)
        {
            List<GameObject> free;
            if (!_free.TryGetValue(path, out free))
            {
                free = new List<GameObject>();
                _free[path] = free;
            }
            return free;
        }

        private string PrefabKey(GameObject prefab)
        {
            string key;
            if (!_prefabKeys.TryGetValue(prefab, out key))
            {
                key = "prefab:" + (++_prefabCount) + ":" + prefab.name;
                _prefabKeys[prefab] = key;
                _prefabs[key] = prefab;
            }
            return key;
        }

        private GameObject Create(string path)
        {
            GameObject prefab = null;
            var application = GameApplication.Instance;
            if (_prefabs.ContainsKey(path))
            {
                prefab = _prefabs[path];
            }
            else if (application != null && application.AssetManager != null)
            {
                prefab = application.AssetManager.GetResource<GameObject>(path);
            }
            else
            {
                prefab = Resources.Load<GameObject>(path);
            }

            GameObject instance;
            if (prefab != null)
            {
                instance = Instantiate(prefab);
            }
            else
            {
                Logger.LogWarning(LoggerModules.AssetManager, "pooled prefab " + path + " is not here - a blank one is pooled");
                instance = new GameObject(path);
            }
            _pathOf[instance] = path;
            return instance;
        }

        private void Park(GameObject instance)
        {
            instance.SetActive(false);
            instance.transform.SetParent(transform, false);
        }
    }
}
