/*
 * Base type and registry for the places bundle files are downloaded from. The static constructor
 * finds, by reflection, types derived from this one that declare a static Create(BundleManager,
 * DataElement) returning a BundleSource, and registers each under its class name and under a short
 * type name. Create reads "type" from the source configuration, defaulting to "Http", maps it to a
 * class name and calls that factory. The base DownloadBundleFile ends at once without calling its
 * handler, and Active filters sources by the configured platform list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using UnityEngine;

using TabTale.Data;

namespace TabTale.AssetManagement
{
    public class BundleSource
    {
        protected DataElement _sourceConfiguration;


        protected string _urlPattern;
        protected BundleManager _bundleManager;
        /// <summary>
        /// Seconds; kept here for derived sources.
        /// </summary>
        protected float _timeout = 30;//used to set timeout when requesting info about asset bundle version/crc (and not load the actual asset bundle)

        public BundleSource()
        { }


        /// <summary>
        /// Trying to download specific asset bundle to local path.
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator DownloadBundleFile(string key, string localFilename, Action<bool> handler)
        {
            yield break;
        }

        private static IDictionary<string, Func<BundleManager, DataElement, BundleSource>> s_factories =
            new Dictionary<string, Func<BundleManager, DataElement, BundleSource>>();

        private static DefaultingDictionary<string, string> s_sourceTypeMapping = new DefaultingDictionary<string, string>("URLClientBundleSource");


        public string Name => _urlPattern;

        public string Url(string parameters)
        {
            return string.Format(_urlPattern, parameters);
        }

        /// <summary>
        /// No "platforms" array means the source is active on every platform; otherwise the name of
        /// Application.platform, such as "Android", must appear in the list.
        /// </summary>
        public bool Active
        {
            get
            {
                var currentPlatform = Application.platform.ToString();

                var platforms = _sourceConfiguration["platforms"] as DataArray;
                if (platforms == null)
                {
                    return true;
                }

                foreach (DataElement platformElement in platforms)
                {
                    var platform = (string)platformElement;
                    if (platform == currentPlatform)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        private static bool IsFactory(MethodInfo methodInfo)
        {
            if (methodInfo == null) return false;

            if (!methodInfo.IsStatic) return false;

            var parameters = methodInfo.GetParameters();

            if (parameters == null) return false;

            if (parameters.Length != 2) return false;

            if (parameters[0].ParameterType != typeof (BundleManager) || parameters[1].ParameterType != typeof (DataElement))
                return false;

            if (methodInfo.ReturnType != typeof (BundleSource)) return false;

            return true;
        }


        private static IEnumerable<MethodInfo> GetCreators()
        {
            foreach (var type in ReflectionUtils.FindDerivedTypes(typeof (BundleSource)))
            {
                foreach (var methodInfo in type.GetMethods().Where((mi => mi.Name == "Create")))
                {
                    if (IsFactory(methodInfo))
                    {
                        yield return methodInfo;
                        // Only the first matching Create method of each type is registered.
                        break;
                    }
                }
            }
        }

        static BundleSource()
        {
            foreach (var methodInfo in GetCreators())
            {
                var sourceClassName = methodInfo.DeclaringType.Name;

                // Each factory captures the method of its own loop pass, so every class name calls
                // its own Create.
                s_factories[sourceClassName] = (bundleManager, dataElement) => methodInfo.Invoke(null, new object[] { bundleManager, dataElement }) as BundleSource;
                
                // Removes as many characters as "BundleSource" has, so "HttpBundleSource" maps to
                // "Http"; class names are expected to end with that suffix.
                var sourceType = sourceClassName.Substring(0, sourceClassName.Length - "BundleSource".Length);
                s_sourceTypeMapping[sourceType] = sourceClassName;
            }
        }


        public static BundleSource Create(BundleManager bundleManager, DataElement sourceConfiguration)
        {
            var type = "Http";

            var typeDataElement = sourceConfiguration["type"] as DataPrimitve;
            if (typeDataElement != null && !typeDataElement.IsNull)
            {
                type = (string)typeDataElement;
            }

            var sourceClass = s_sourceTypeMapping[type];
            var bundleSource = s_factories[sourceClass](bundleManager, sourceConfiguration);
            if (bundleSource == null) return null;

            return bundleSource;
        }
    }
}
