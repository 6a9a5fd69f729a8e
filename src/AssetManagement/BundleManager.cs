/*
 * Loads asset bundles named in a catalog read from configuration, looking for each one in memory,
 * then in Unity's cache, then as a file in a per-build folder, and finally downloading it from the
 * configured sources, and hands callers reference-counted Bundle wrappers. InitService builds the
 * paths, waits for Unity's cache, may clean it, creates a value store that is given LoadBundle and
 * IdleWorker, and parses the catalogs, so it has to finish before requests arrive. A per-name
 * availability memo is shared by QueryBundle, the verification helpers and FetchBundle, and it is
 * emptied whenever the Unity cache is cleaned. PrepareBundle queues prefetches that IdleWorker
 * drains one per run, after which it deletes folders left by other builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using UnityEngine;

using TabTale.Data;

namespace TabTale.AssetManagement
{
    using Object = UnityEngine.Object;
 
    using LoggerModules = TabTale.LoggerModules;

    public class BundleManager : MonoService, IBundleManager
    {        
        public ThreadPriority threadPriority;

        /// <summary>
        /// Loaded wrappers keyed by catalog path; the indexer's result is tested for null before
        /// use, and entries leave through OnBundleUnloaded when a wrapper's count drops below one.
        /// </summary>
        private DefaultingDictionary<string, Bundle> _loadedBundles = new DefaultingDictionary<string, Bundle>();

        private IValueStore<string, IAssetBundle> _bundleStore;

        
        /// <summary>
        /// Memo of the best known level per bundle name. Once a name is here, QueryBundle answers
        /// without touching disk or cache, so changes are only seen after CleanUnityCache clears
        /// it.
        /// </summary>
        private IDictionary<string, Availability> _bundleAvailability = new Dictionary<string, Availability>();

        private string _versionPath;
        private string _generalPath;


        public float bundleTimeout = 3 * 1000f;//used to abort a process of downloading asset bundle, if not responding

        /// <summary>
        /// Tried in list order by DownloadBundleFile and FetchBundle; the first source that reports
        /// success ends the search.
        /// </summary>
        protected IList<BundleSource> _bundleSources = new List<BundleSource>();

        /// <summary>
        /// Number of download passes LoadBundle allows; with 3, DownloadBundleFile runs at most
        /// three times before the bundle is reported missing.
        /// </summary>
        public int downloadRetries = 3;

        /// <summary>
        /// bundle catalog { path: bundle_data }
        /// </summary>
        private DefaultingDictionary<string, DataElement> _bundleCatalog = new DefaultingDictionary<string, DataElement>();

        [ReadOnly]
        public int storageCacheMisses = 0;
        [ReadOnly]
        public int storageCacheHits = 0;

        /// <summary>
        /// Seconds after creation before IdleWorker does anything; with 90, every idle run in the
        /// first 90 seconds returns at once.
        /// </summary>
        public int idleWorkDelay = 90;

        private DateTime _birthday = DateTime.Now;
        /// <summary>
        /// Pending prefetches as (name, target level); IdleWorker takes one per run, oldest first.
        /// </summary>
        private Queue<Tuple<string, Availability>> _pendingCacheDownloads = new Queue<Tuple<string, Availability>>();

        /// <summary>
        /// Cache version passed to every Unity cache call, so QueryBundle's cache check and the
        /// loads agree on one entry per URL.
        /// </summary>
        private int _defaultVersion = 0;

        /// <summary>
        /// Names FetchBundle is working on, with start time; DownloadBundleFile waits while its key
        /// is present, and every FetchBundle exit after marking removes it.
        /// </summary>
        private IDictionary<string, DateTime> _activeFetches = new Dictionary<string, DateTime>();

        /// <summary>
        /// Makes CollectGarbage do its deletion only once in the manager's lifetime.
        /// </summary>
        private bool _garbageCollected = false;
        
        /// <summary>
        /// Checks go from best to worst level: loaded wrapper, Unity cache entry, archived file,
        /// else remote. The answer is memoized, so a later download is not seen here until the memo
        /// is cleared or overwritten.
        /// </summary>
        public Availability QueryBundle(string bundleName)
        {
            if (_bundleAvailability.TryGetValue(bundleName, out var availability))
            {
                return availability;
            }

            if (_loadedBundles.ContainsKey(bundleName))
            {
                _bundleAvailability[bundleName] = Availability.Memory;
                return Availability.Memory;
            }

            var localFilename = GetLocalFilename(bundleName);
            var localUrl = GetLocalUrl(localFilename);
            if (Caching.IsVersionCached(localUrl, _defaultVersion))
            {
                _bundleAvailability[bundleName] = Availability.Local;
                return Availability.Local;
            }

            if (File.Exists(localFilename))
            {
                _bundleAvailability[bundleName] = Availability.LocalArchived;
                return Availability.LocalArchived;
            }

            _bundleAvailability[bundleName] = Availability.Remote;
            return Availability.Remote;
        }

        public IRequest<string, IAssetBundle> RequestBundle(string key)
        {
            return _bundleStore.Request(key);
        }

        public void PrepareBundle(string bundleName, Availability availability)
        {
            // A queued entry for the same name at an equal or higher level already covers this
            // request; a lower one does not, so asking for Local after LocalArchived is queued
            // adds a second entry.
            var existing = _pendingCacheDownloads.FirstOrDefault(t => t.First == bundleName && t.Second >= availability);
            if (existing != null)
            {
                // already in queue
                return;
            }

            _pendingCacheDownloads.Enqueue(new Tuple<string, Availability>(bundleName, availability));
        }


        private void OnBundleLoadedFromWWW(string name, UnityEngine.AssetBundle bundle)
        {}

        private void OnBundleLoadedFromCache(string name, UnityEngine.AssetBundle bundle)
        {}


        private string GetLocalUrl(string localFilename)
        {
            return "file:///" + localFilename;
        }


        public string VersionPath => _versionPath;

        /// <summary>
        /// For example, key "ui/menu" maps to "&lt;versionPath&gt;/ui/menu.unity3d"; the same name
        /// builds the file URL used for Unity's cache.
        /// </summary>
        private string GetLocalFilename(string key)
        {
            return string.Format("{0}/{1}.unity3d", _versionPath, key);
        }

        /// <summary>
        /// check if file corresponding bundle exists, and its size matches (if size != -1)
        /// if file exists but size does not match, it will be removed
        /// </summary>
        /// <param name="key">bundle name</param>
        /// <param name="version">bundle version - unused</param>
        /// <param name="size">bundle byte size on disk (-1 for no size checking)</param>
        /// <returns>true if bundle is properly located on disk</returns>
        private bool VerifyBundleFile(string key, int version, int size)
        {
            var localFilename = GetLocalFilename(key);

            if (!File.Exists(localFilename)) return false;

            if (size != -1)
            {
                var info = new FileInfo(localFilename);

                if (info.Length != size)
                {
                    Logger.LogWarning(LoggerModules.BundleManager, $"bundle file {localFilename} is of size {info.Length}, while expecting {size} - file will be removed");
                    // Deleting the short file makes the next check report not downloaded, so the
                    // retry loop in LoadBundle fetches it again instead of loading a partial file.
                    File.Delete(localFilename);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Any memoized level of LocalArchived or better counts as downloaded. This relies on the
        /// Availability values being ordered None &lt; Remote... &lt; LocalArchived &lt; Local &lt;
        /// Memory. A lower memoized level is checked on disk again, as a download may have come since.
        /// </summary>
        private bool IsBundleDownloaded(string key, int version, int size)
        {
            if (_bundleAvailability.TryGetValue(key, out var availability) && availability >= Availability.LocalArchived)
            {
                // Once a downloaded level is memoized, the file is not checked again, so its size
                // is verified only on the first query that finds it.
                return true;
            }

            // No memo, or a level below LocalArchived: the disk is checked, and a good file
            // upgrades the memo so later calls skip the disk.
            var result = VerifyBundleFile(key, version, size);

            if (result)
            {
                _bundleAvailability[key] = Availability.LocalArchived;
            }
            return result;
        }

        /// <summary>
        /// Unlike IsBundleDownloaded, any memoized level is final here: a memoized Remote or
        /// LocalArchived returns false without asking Unity's cache.
        /// </summary>
        private bool IsBundleCached(string key, int version)
        {
            if (_bundleAvailability.TryGetValue(key, out var availability))
            {
                return availability >= Availability.Local;
            }

            var localFilename = GetLocalFilename(key);
            var localUrl = GetLocalUrl(localFilename);
            if (Caching.IsVersionCached(localUrl, version))
            {
                _bundleAvailability[key] = Availability.Local;
                return true;
            }
            return false;
        }
        
        
        /// <summary>
        /// If FetchBundle is already working on this key, polls once a second until it finishes and
        /// returns without downloading; the caller's IsBundleDownloaded check then decides. A
        /// missing catalog entry is only logged and the download is still tried.
        /// </summary>
        private IEnumerator DownloadBundleFile(string key)
        {
            var bundleEntry = _bundleCatalog[key];
            if (bundleEntry == null)
            {
                Logger.LogWarning(LoggerModules.BundleManager, $"requested bundle {key} does not appear in catalog");
            }
            if (_activeFetches.ContainsKey(key))
            {
                while (_activeFetches.ContainsKey(key))
                {
                    yield return new WaitForSeconds(1);
                }
                yield break;
            }

            var localFilename = GetLocalFilename(key);
            var found = false;
            foreach (var bundleSource in _bundleSources)
            {
                // The callback writes into found, which lets this loop stop after the first source
                // that reports success.
                var downloadFile = bundleSource.DownloadBundleFile(key, localFilename, b => { found = b; });
                while (downloadFile.MoveNext()) yield return downloadFile.Current;
                if (found) break;
            }
        }

        /// <summary>
        /// The memo has to be emptied with the cache, or memoized Local levels would point at
        /// entries that no longer exist.
        /// </summary>
        private void CleanUnityCache()
        {
            Caching.CleanCache();
            _bundleAvailability.Clear();
        }

        /// <summary>
        /// Polls once per frame until the request is done, then passes its error string and bundle
        /// to the handler; callers treat a null or empty error as success.
        /// </summary>
        private IEnumerator LoadFromCacheOrDownload(string url,int version,uint crc, Action<string, UnityEngine.AssetBundle> handler)
        {
            var www = UnityEngine.WWW.LoadFromCacheOrDownload(url, _defaultVersion, crc);

            while (!www.isDone)
            {
                yield return null;
            }

            handler(www.error, www.assetBundle);
        }

        /// <summary>
        /// Order: a loaded wrapper, then Unity's cache, then the archived file (downloading it if
        /// needed) loaded through Unity's cache, and finally delete-and-redownload passes if that
        /// load yields nothing. The handler always receives a retained Bundle or null, except that
        /// with no handler a successful download ends without loading anything.
        /// </summary>
        private IEnumerator LoadBundle(DataElement bundleEntry, Action<IAssetBundle> handler, ThreadPriority threadPriority)
        {
            var key = (string)bundleEntry["path"];
            int version = (int)bundleEntry["version"];
            var crc = (uint)bundleEntry["crc"];

            var localFilename = GetLocalFilename(key);
            var localUrl = GetLocalUrl(localFilename);

            var startTime = DateTime.Now;
            var startFrame = GameApplication.Instance.FrameCount;

            IEnumerator loader = null;

            Debugger.LogMemory();

            // check in-memory cache first
            var bundle = _loadedBundles[key];
            // The AssetBundle check skips a wrapper whose bundle is gone. Each handler call
            // retains once, so every caller owns one reference to release.
            if (bundle != null && bundle.AssetBundle != null)
            {
                if (handler != null)
                {
                    _bundleAvailability[key] = Availability.Memory;
                    bundle.Retain();
                    handler(bundle);
                }
                yield break;
            }

            string wwwError = null;
            AssetBundle wwwAssetBundle = null;

            if (IsBundleCached(key, version))
            {
                loader = LoadFromCacheOrDownload(localUrl, _defaultVersion, crc, (e, b) => { wwwError = e; wwwAssetBundle = b; });

                while(loader.MoveNext()) yield return loader.Current;

                if (wwwError == null || wwwError == string.Empty)
                {
                    if (wwwAssetBundle != null)
                    {
                        Debugger.LogMemory();

                        bundle = new Bundle(key, wwwAssetBundle);
                        _loadedBundles[key] = bundle;

                        // Subscribing lets the last Release remove this entry from _loadedBundles.
                        bundle.Unloaded += OnBundleUnloaded;

                        if (handler != null)
                        {
                            bundle.Retain();
                            handler(bundle);
                        }
                        else
                        {
                            // With no handler the new wrapper is released at once: the count goes
                            // from 0 to -1, so the bundle is unloaded and dropped again.
                            bundle.Release();
                        }

                        yield break;
                    }
                }
                // A cache hit that yields no bundle cleans the whole Unity cache and the memo,
                // then falls through to the file path below.
                Logger.LogWarning(LoggerModules.BundleManager, $"unity reported bundle {localUrl} v{version} to be cached, but was unable to provide it after {DateTime.Now - startTime} seconds and {GameApplication.Instance.FrameCount - startFrame} frames - cache is corrupted and will be deleted");

                CleanUnityCache();
            }

            var attempt = 1;
            var size = (int)bundleEntry["size"];
            // Each pass checks the disk before downloading; with downloadRetries 3 and a good
            // first download, the check at attempt 2 finds the file and the loop ends.
            while (attempt <= downloadRetries && !IsBundleDownloaded(key, version, size))
            {
                var downloader = DownloadBundleFile(key);

                while (downloader.MoveNext()) yield return downloader.Current;

                attempt++;
            }

            // if not available, stop
            if (!IsBundleDownloaded(key, version, size))
            {
                Logger.LogError(LoggerModules.BundleManager, $"failed to obtain bundle {key} - this can mean trouble");

                if (handler != null) handler(null);
                yield break;
            }

            // Without a handler, having the file on disk is enough; nothing is loaded into memory.
            if (handler == null) yield break;

            // try to access the filesystem-stored bundle

            loader = LoadFromCacheOrDownload(localUrl, _defaultVersion, crc, (e,b)=>
            {
                wwwError = e; wwwAssetBundle = b;
                if (b == null)
                {
                    Logger.LogWarning(LoggerModules.BundleManager, $"request for url {localUrl} did not return a bundle");
                }
            });

            while (loader.MoveNext()) yield return loader.Current;

            AssetBundle assetBundle = null;

            if (wwwError == null || wwwError == string.Empty)
            {
                assetBundle = wwwAssetBundle;

                // crazy flow: download bundle during runtime, but unity doesn't pick it up until launch - we'll restart the cache manager
                if (assetBundle == null)
                {
                    Logger.LogWarning(LoggerModules.BundleManager, $"bundle from {localUrl} supposedly loaded, but is null - file probably corrupted, and will be deleted (as will the cache)!");
                    File.Delete(localFilename);

                    CleanUnityCache();

                    attempt = 1;
                    // A pass ends the loop once the bundle loads. A load error deletes the file
                    // and cleans the cache, so the next pass downloads again; a load with no error
                    // but no bundle leaves the file memoized as downloaded, which ends the loop
                    // with assetBundle still null.
                    while (attempt <= downloadRetries && !IsBundleDownloaded(key, version, size) && assetBundle == null)
                    {
                        var downloader = DownloadBundleFile(key);
                        while (downloader.MoveNext()) yield return downloader.Current;

                        attempt++;

                        if (IsBundleDownloaded(key, version, size))
                        {
                            loader = LoadFromCacheOrDownload(localUrl, _defaultVersion, crc, (e, b) => { wwwError = e; wwwAssetBundle = b; });

                            while (loader.MoveNext()) yield return loader.Current;

                            if (wwwError == null || wwwError == string.Empty)
                            {
                                assetBundle = wwwAssetBundle;
                            }
                            else
                            {
                                Logger.LogWarning(LoggerModules.BundleManager, $"unable to retrieve bundle from {localUrl} after {DateTime.Now - startTime} seconds and {GameApplication.Instance.FrameCount - startFrame} frames: {wwwError ?? string.Empty}");

                                if (File.Exists(localFilename))
                                {
                                    File.Delete(localFilename);
                                }
                                CleanUnityCache();
                            }
                        }
                    }
                }

                if (assetBundle != null)
                {
                    Debugger.LogMemory();

                    // Success: the new wrapper is registered and retained once for the handler's
                    // reference.
                    bundle = new Bundle(key, assetBundle);
                    _loadedBundles[key] = bundle;

                    bundle.Unloaded += OnBundleUnloaded;
                    bundle.Retain();

                    handler(bundle);

                    yield break;
                }
            }
            else
            {
                Logger.LogError(LoggerModules.BundleManager, $"unable to retrieve bundle from {localUrl} after {DateTime.Now - startTime} seconds and {GameApplication.Instance.FrameCount - startFrame} frames: {wwwError ?? string.Empty}");
            }

            // Every failure path that did not return earlier ends here with a null result.
            handler(null);
        }

        private bool UsingBundles => _bundleCatalog.Count > 0;


        /// <summary>
        /// Catalog lookup by path; an unknown key is reported to the handler as null straight away.
        /// </summary>
        public IEnumerator LoadBundle(string key, Action<IAssetBundle> handler)
        {
            var bundleEntry = _bundleCatalog[key];
            if (bundleEntry == null)
            {
                Logger.LogError(LoggerModules.BundleManager, $"request for unknown bundle {key}");
                handler(null);
                yield break;
            }

            var iterator = LoadBundle(bundleEntry, handler, ThreadPriority.Normal);
            while (iterator.MoveNext()) yield return iterator.Current;
        }

        /// <summary>
        /// Unsubscribing and removing the entry makes the next request for this key load the bundle
        /// again.
        /// </summary>
        private void OnBundleUnloaded(Bundle bundle)
        {
            bundle.Unloaded -= OnBundleUnloaded;
            _loadedBundles.Remove(bundle.Key);
        }

        /// <summary>
        /// Deletes every folder under _generalPath except the current build's, one folder per
        /// frame, and only on its first run.
        /// </summary>
        private IEnumerator CollectGarbage()
        {
            if (_garbageCollected) yield break;

            var paths = Directory.GetDirectories(_generalPath);
            foreach (var path in paths)
            {
                if (path != _versionPath)
                {
                    Directory.Delete(path, true);
                    yield return null;
                }
            }

            _garbageCollected = true;
        }
        /// <summary>
        /// Does nothing until idleWorkDelay seconds have passed. After that, each run handles one
        /// queued prefetch, or runs garbage collection when the queue is empty; a queued name
        /// missing from the catalog is dropped with a warning.
        /// </summary>
        private IEnumerator IdleWorker()
        {
            if ((DateTime.Now - _birthday).TotalSeconds < idleWorkDelay)
            {
                // delay idle work
                yield break;
            }

            if (_pendingCacheDownloads.Count > 0)
            {
                var bundleRequest = _pendingCacheDownloads.Dequeue();
                var bundleEntry = _bundleCatalog[bundleRequest.First];
                if (bundleEntry == null || bundleEntry.IsNull)
                {
                    Logger.LogWarning(LoggerModules.BundleManager, $"encountered request for unknown bundle {bundleRequest.First}");
                }
                else
                {
                    var crc = (uint)bundleEntry["crc"];
                    var downloader = FetchBundle(bundleRequest.First, bundleRequest.Second, crc);
                    while (downloader.MoveNext()) yield return downloader.Current;
                }
            }

            else
            {
                var garbageCollector = CollectGarbage();
                while (garbageCollector.MoveNext()) yield return garbageCollector.Current;
            }
        }

        /// <summary>
        /// Brings a bundle up to a requested level without keeping it loaded. It returns early when
        /// the target is Remote or lower, the bundle is already at that level, or the store already
        /// has a request for the key. A LocalArchived target stops once the file is downloaded.
        /// </summary>
        private IEnumerator FetchBundle(string key,Availability requestedAvailability, uint crc)
        {
            if (requestedAvailability <= Availability.Remote)
            {
                yield break;
            }

            var currentAvailability = QueryBundle(key);
            if (currentAvailability >= requestedAvailability)
            {
                yield break;
            }
            
            // Leaves the bundle to a live request in the store instead of fetching it alongside.
            if (_bundleStore.FindRequest(key) != null)
            {
                yield break;
            }

            // Marking the key makes DownloadBundleFile wait for this fetch; each exit below
            // removes the mark.
            _activeFetches[key] = DateTime.Now;

            var localFilename = GetLocalFilename(key);

            // Only a Remote level triggers a download here; LocalArchived goes straight to
            // loading the file into the Unity cache.
            if (currentAvailability == Availability.Remote)
            {
                int countSources = 0;
                var success = false;
                foreach (var source in _bundleSources)
                {
                    countSources++;
                    var downloader = source.DownloadBundleFile(key, localFilename, b => success = b);
                    while (downloader.MoveNext()) yield return downloader.Current;
                    if (success) break;
                }

                if (!success)
                {
                    Logger.LogWarning(LoggerModules.BundleManager, $"failed to fetch bundle {key} after trying {countSources} sources");
                    _activeFetches.Remove(key);
                    yield break;
                }

                currentAvailability = Availability.LocalArchived;
                _bundleAvailability[key] = currentAvailability;

                if (requestedAvailability == Availability.LocalArchived)
                {
                    _activeFetches.Remove(key);
                    yield break;
                }
            }

            string wwwError = null;
            AssetBundle wwwAssetBundle = null;
            var localUrl = GetLocalUrl(localFilename);
            var loader = LoadFromCacheOrDownload(localUrl, _defaultVersion, crc, (e, b) => { wwwError = e; wwwAssetBundle = b; });
            while(loader.MoveNext()) yield return loader.Current;

            _activeFetches.Remove(key);

            if (wwwError == null || wwwError == string.Empty)
            {
                if (wwwAssetBundle != null)
                {
                    // Loading was only to place the bundle in Unity's cache; it is unloaded with
                    // its assets and memoized as Local.
                    wwwAssetBundle.Unload(true);
                    _bundleAvailability[key] = Availability.Local;
                    yield break;
                }
            }

            Logger.LogWarning(LoggerModules.BundleManager, $"failure to load bundle {key} from {localUrl}: {wwwError}");
        }

        /// <summary>
        /// if storage contains a version diferent than the version embedded in the app, all files will be deleted
        /// note: app version is generated per build - so the stored version will invalidate after updating the app and creating a new build
        /// </summary>
        private string GetVersionPath()
        {
            var cfgService = _serviceResolver.Get<IConfigurationService>();
            if (cfgService == null)
            {
                Logger.LogError(LoggerModules.BundleManager, $"bundle manager could not find configuration service - no version information available, using default bundle storage");
                return $"{_generalPath}/_";
            }

            var stamp = cfgService.GetConfiguration(Configurations.BuildStamp);
            if (stamp.IsNull)
            {
                if (UsingBundles)
                {
                    Logger.LogError(LoggerModules.BundleManager, $"bundle manager could not find build info configuration - no version information available, using default bundle storage");
                }
                return $"{_generalPath}/_";
            }

            var buildId = (string)stamp["buildId"];

            var result = $"{_generalPath}/_{buildId.Replace("-", "_")}";

            return result;
        }

        private void InitPaths()
        {
            // _generalPath must be set before GetVersionPath, which builds the version folder
            // inside it.
            _generalPath = Application.persistentDataPath + "/Bundles";

            _versionPath = GetVersionPath();

            if (!Directory.Exists(_generalPath))
            {
                Directory.CreateDirectory(_generalPath);
            }

            if (!Directory.Exists(_versionPath))
            {
                Directory.CreateDirectory(_versionPath);
            }
        }

        /// <summary>
        /// Compares the buildId stored from the last session with the current one and returns true
        /// only when both exist and match. The current stamp is stored before comparing, so the
        /// next launch compares against this build; any missing data returns false and causes a
        /// cache clean.
        /// </summary>
        private bool ValidateUnityCache()
        {
            var cfgService = _serviceResolver.Get<IConfigurationService>();
            if (cfgService == null)
            {
                Logger.LogError(LoggerModules.BundleManager, "unable to locate configuration service");
                return false;
            }
            
            var stamp = cfgService.GetConfiguration(Configurations.BuildStamp);
            if (stamp.IsNull)
            {
                Logger.LogWarning(LoggerModules.BundleManager, $"missing configuration {Configurations.BuildStamp}");
                return false;
            }

            DataElement lastSessionVersion;

            var lastSessionVersionExists = PlayerPrefs.GetValue(PlayerPrefsKeys.LastSessionVersion, out lastSessionVersion);

            PlayerPrefs.SetValue(PlayerPrefsKeys.LastSessionVersion, stamp);

            if (!lastSessionVersionExists)
            {
                return false;
            }

            string lastSessionVersionString = (string)lastSessionVersion["buildId"];
            if (string.IsNullOrEmpty(lastSessionVersionString))
            {
                Logger.LogWarning(LoggerModules.BundleManager, $"missing biuldId key in last version data - clearing the unity cache just in case");
                return false;
            }

            string stampString = (string)stamp["buildId"];
            if (string.IsNullOrEmpty(stampString))
            {
                Logger.LogWarning(LoggerModules.BundleManager, $"missing ubuildId in this version data - clearing the unity cache just in case");
                return false;
            }

            return stampString == lastSessionVersionString;
        }

        protected override IEnumerator InitService(IServiceResolver resolver)
        {
            var baseIterator = base.InitService(resolver);
            while (baseIterator.MoveNext()) yield return baseIterator.Current;

            InitPaths();

            while (!Caching.ready) // if we'll skip this line the app may crash if slow storage
            {
                yield return new WaitForSeconds(1);
            }

            if (UnityEngine.Debug.isDebugBuild)
            {
                // just double-checking that normal build doesn't go in here
            }

            // Cleans only when Unity reports occupied space, so the first launch or a changed
            // build starts with an empty cache.
            var clearCache = !ValidateUnityCache();
            if (clearCache)
            {
                var startTime = DateTime.Now;
                if (Caching.spaceOccupied > 0)
                {
                    Caching.CleanCache();
                }
            }

            _bundleStore = new MapValueStore<string, IAssetBundle>(GameApplication.Instance.CoroutineFactory, LoadBundle, IdleWorker, maxRequests: 1);
            
            ParseCatalogs();
        }


        private void ParseCatalogs()
        {
            // Scene entries go in first and asset entries with a path already present are skipped,
            // so the scene catalog's entry is kept.
            ParseSceneCatalog();
            ParseAssetCatalog();
        }
        private void ParseSceneCatalog()
        {
            var configurationService = _serviceResolver.Get<IConfigurationService>();
            if (configurationService == null)
            {
                return;
            }

            var catalog = configurationService.GetConfiguration(Configurations.SceneCatalog);
            if (catalog.IsNull)
            {
                return;
            }

            var objectElement = catalog as DataObject;
            if (objectElement == null)
            {
                return;
            }

            // Object keys are ignored; each entry is stored under its own "path" value, and a
            // later entry with the same path overwrites an earlier one.
            foreach (var pair in objectElement)
            {
                var path = (string)pair.Value["path"];

                _bundleCatalog[path] = pair.Value;
            }
        }
        private void ParseAssetCatalog()
        {
            var configurationService = _serviceResolver.Get<IConfigurationService>();
            if (configurationService == null)
            {
                return;
            }

            var catalog = configurationService.GetConfiguration(Configurations.AssetCatalog);
            if (catalog == null)
            {
                return;
            }

            if (catalog.IsNull)
            {
                return;
            }

            var bundles = catalog["bundles"] as DataArray;
            if (bundles == null)
            {
                return;
            }

            // On a duplicate path the first entry is kept and later ones are logged and skipped.
            foreach (DataElement element in bundles)
            {
                var path = (string)element["path"];
                if (_bundleCatalog.ContainsKey(path))
                {
                    Logger.LogWarning(LoggerModules.BundleManager, $"woops - bundle name duplicate {path}");
                    continue;
                }
                
                _bundleCatalog[path] = element;
            }
        }
        
        /// <summary>
        /// Reference-counted wrapper around a loaded AssetBundle. Retain adds one and returns the
        /// new count; Release unloads when the count drops below one, keeping already loaded assets
        /// (Unload(false)), destroys the bundle and raises Unloaded so the manager forgets it.
        /// </summary>
        private class Bundle : IAssetBundle
        {
            private int _refCount;

            private string _key;
            private AssetBundle _assetBundle;

            private IEnumerable<AssetIdentity.Key> _identities;

            public Bundle(string key, AssetBundle bundle)
            {
                _key = key;
                _assetBundle = bundle;
            }

            /// <summary>
            /// The empty default handler lets Release raise the event without a null check.
            /// </summary>
            public event Action<Bundle> Unloaded = b => {};

            public int Retain()
            {
                _refCount++;

                return _refCount;
            }

            public AssetBundle AssetBundle => _assetBundle;

            public void Release()
            {
                _refCount--;
                if (_refCount < 1 && _assetBundle != null)
                {
                    _assetBundle.Unload(false);

                    Object.Destroy(_assetBundle);

                    Unloaded(this);
                }
            }

            public string Key => _key;

            public AssetBundleRequest LoadAsync(string name, Type type)
            {
                return _assetBundle.LoadAssetAsync(name, type);
            }

            public AssetBundleRequest LoadAsync<TAsset>(string name) where TAsset : UnityEngine.Object
            {
                return LoadAsync(name, typeof (TAsset));
            }

            /// <summary>
            /// The cached value is the iterator object, not its results, so each enumeration runs
            /// EnumAssets again and reloads every asset.
            /// </summary>
            public IEnumerable<AssetIdentity.Key> AssetIdentities { get { return _identities ?? (_identities = EnumAssets()); } }
            private IEnumerable<AssetIdentity.Key> EnumAssets()
            {
                var assets = _assetBundle.LoadAllAssets();
                foreach (var asset in assets)
                {
                    var identity = new AssetIdentity.Key(asset.name, asset.GetType().Name);
                    // GameObject, Transform and RectTransform assets stay loaded; every other
                    // asset is unloaded right after its identity is taken.
                    if (asset.GetType() == typeof (GameObject) || asset.GetType() == typeof (UnityEngine.Transform) || asset.GetType() == typeof (UnityEngine.RectTransform))
                    {
                        // keep game objects and component template certainly to avoid unresolved serialization references
                    }
                    else
                    {
                        Logger.LogWarning(LoggerModules.BundleManager, $"unloading asset {asset.name} of type {asset.GetType().Name}");

                        Resources.UnloadAsset(asset);
                    }

                    yield return identity;
                }
            }
        }
    }
}
