/*
 * Downloads asset bundles over HTTP through a file store rooted at the bundle manager's version
 * folder, or at the app's persistent data path when no version folder is set. Create builds an
 * instance and fills in the URL pattern and optional timeout from a configuration element.
 * DownloadBundleFile then requests the key's URL and waits inside a coroutine until the store's
 * listener fires. It reports success to the caller's handler only when a value arrived with an OK
 * status code.
 */
using System.Collections;
using System;
using TabTale;
using TabTale.Data;

namespace TabTale.AssetManagement {

    public class URLClientBundleSource : BundleSource
    {
        private IHttpStore _httpStore;


        /// <summary>
        /// Private, so instances come only from Create, which fills in the configuration fields
        /// after construction.
        /// </summary>
        private URLClientBundleSource(BundleManager bundleManager) {

            string folder = bundleManager.VersionPath == null ? GameApplication.Instance.PersistentDataPath : bundleManager.VersionPath;
            _httpStore = new URLClientFileStore( folder, GameApplication.Instance.CoroutineFactory, 30 ); 
        }
        
        public override IEnumerator DownloadBundleFile(string key, string localFilename, Action<bool> handler) {

            var url = Url(key);
            IHttpValue httpValue = null;

            var httpRequest = _httpStore.Request(url);

            bool isRequestDone = false;
            // The listener only records the value and flags completion; the rest happens when the
            // coroutine resumes below.
            Action<IRequest<HttpKey, IHttpValue>, IHttpValue> listener = (k, v) => {
                httpValue = v;
                isRequestDone = true;
            };

            httpRequest.AddListener(listener);
            
            // Yields one frame at a time until the listener has fired.
            while (!isRequestDone) {
                yield return null;
            }

            // Detached once the single expected value has arrived.
            httpRequest.RemoveListener(listener);

            // The handler is called exactly once: false for a missing value or a non-OK status,
            // true otherwise.
            if (httpValue == null) {
                Logger.LogError(LoggerModules.BundleManager, string.Format("no value returned by Http Store in request to download bundle file {0} into {1}", url, localFilename));
                handler(false);
            }
            else if (!Http.IsOk( httpValue.StatusCode)) {
                Logger.LogError(LoggerModules.BundleManager, string.Format("Http request to download bundle file {0} into {1} returned code: {2}", url, localFilename, httpValue.StatusCode));
                handler(false);
            }
            else {
                handler(true);
            }
        }

        public static BundleSource Create(BundleManager bundleManager, DataElement sourceConfiguration)
        {
            URLClientBundleSource bundleSource = new URLClientBundleSource(bundleManager);
            bundleSource._sourceConfiguration = sourceConfiguration;
            // A failure reading "url" or casting "timeout" lands in the catch, which only logs.
            // The instance is still returned, with whatever fields were set before the failure.
            try {
                bundleSource._urlPattern = ParameterParser.Parse((string)sourceConfiguration["url"]);
                var t = sourceConfiguration["timeout"];
                // The timeout is left unchanged when the key is absent or null.
                if (!t.IsNull) {
                    bundleSource._timeout = (float)t;
                }
            }
            catch {
                Logger.LogError(LoggerModules.AssetManager, string.Format("error parsing bundle source:\n{0}", sourceConfiguration.ToString()));
            }
            return bundleSource;
        }
    }
}
