/*
 * Scene entry component that, on Start, requests a batch of named assets from the application's
 * asset manager and adds the results to a private resource library. The resource-library members
 * only delegate to that library, so GetResource can find these assets only after the batch handler
 * has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TabTale.SceneManager
{
    using TabTale.AssetManagement;
    using Object = UnityEngine.Object;

    public class AssetPreloader : SceneEntry, IResourceLibrary
    {
        public string[] resourceNames;
        public Type resourceType;

        private ResourceLibrary _library = new ResourceLibrary();

        public T GetResource<T>(string name) where T : Object
        {
            return _library.GetResource<T>(name);
        }

        public void AddResources(Index<string, Object> resources)
        {
            _library.AddResources(resources);
        }

        public void AddResources(IDictionary<string, Object> resources)
        {
            _library.AddResources(resources);
        }

        public void RemoveResources(IEnumerable<string> names)
        {
            _library.RemoveResources(names);
        }

        IEnumerator Load()
        {
            var request = GameApplication.Instance.AssetManager.RequestBatch<Object>(resourceNames);

            // Set to null first so the lambda can refer to itself when it removes its own
            // listener.
            Action<IBatchRequest<string, Object>, IDictionary<string, Object>> handler = null;

            bool done = false;
            handler = (r, d) =>
            {
                done = true;
                _library.AddResources(d);
                request.RemoveListener(handler);
            };
            request.AddListener(handler);

            // Keeps the coroutine alive, one frame per yield, until the handler sets done.
            while (!done)
            {
                yield return null;
            }
        }

        void Start()
        {
            StartCoroutine(Load());
        }
    }
}
