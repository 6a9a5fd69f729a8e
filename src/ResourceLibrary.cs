/*
 * Caches Unity objects by string id and passes them to callbacks. Get answers from the cache at
 * once; on a miss it asks the application's asset manager and calls the handler when the request
 * delivers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public class ResourceLibrary<TResource> : MonoBehaviour where TResource : UnityEngine.Object
    {
        private IDictionary<string, TResource> _cache = new Dictionary<string, TResource>();
				
		public void Get(string id, Action<TResource> handler)
		{
			TResource res;

			if (_cache.TryGetValue(id, out res))
			{
				handler(res);
			}
			else
			{
				var assetManager = GameApplication.Instance.AssetManager;

				var request = assetManager.RequestAsset<TResource>(id);
				Action<IRequest<string, TResource>, TResource> requestHandler = null;	// Must declare Action var expicitly so as to allow reference within the var's initialization expression.
				// Removes itself after the first delivery, so the handler runs once. The loaded
				// object is not stored, so a later Get for the id requests it again.
				requestHandler = (r, o) => {
					handler(o);
					
					request.RemoveListener(requestHandler);
				};
				
				request.AddListener(requestHandler);
			}
		}

		public void Add(TResource resource, string id)
		{
			_cache[id] = resource;
		}

		public void Add(TResource resource)
		{
			// Keys by the object's name; adding under an existing id replaces the cached object.
			Add(resource, resource.name);
		}
    }
}
