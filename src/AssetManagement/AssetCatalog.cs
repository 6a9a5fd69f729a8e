/*
 * Builds a lookup of assets and bundles from catalog data. Create walks each bundle's asset list
 * and stores the bundle by its path. It indexes each asset by its lowercased name and its type
 * name, with an entry that points back to the bundle path. The GetAssetEntry overloads lowercase
 * the name in the same way, so names match in any case, while type names must match exactly.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using TabTale.AssetManagement;
using UnityEngine;
using TabTale.Data;

namespace TabTale.AssetManagement
{
	public class AssetCatalog
	{
		/// <summary>
		/// DataElement.Null is passed as the default value for keys that are not in the index.
		/// </summary>
		private DefaultingSortedDictionary<AssetIdentity.Key, DataElement> _index = 
			new DefaultingSortedDictionary<AssetIdentity.Key, DataElement>(DataElement.Null);
		private DataObject _catalog = new DataObject();
		private string _defaultBundlePath = string.Empty;
		
		public string DefaultBundlePath
		{
			get { return _defaultBundlePath; }
		}
		
		public IEnumerable<string> BundleNames
		{
			get
			{
				foreach (DataElement bundleData in _catalog.Values)
				{
					string name = (string)bundleData["path"];
					if (name != null)
					{
						yield return name;
					}
				}
			}
		}
		
		public static AssetCatalog Create(DataElement data)
		{
			AssetCatalog result = new AssetCatalog();
			result._catalog = new DataObject();
			DataArray bundles = data["bundles"] as DataArray;
			if (bundles == null)
			{
				// Data without a bundles array yields no catalog, and callers get null.
				return null;
			}

			foreach (DataElement bundle in bundles)
			{
				string bundlePath = (string)bundle["path"];
				// A later bundle with the same path replaces the earlier one here, and a later
				// asset with the same name and type replaces its index entry below.
				result._catalog[bundlePath] = bundle;
				foreach (DataElement asset in bundle["assets"])
				{
					string name = (string)asset["name"];
					string type = (string)asset["type"];
					DataObject dataEntry = new DataObject { 
						{ "name", asset["name"] }, 
						{ "bundle", bundlePath }, 
						{ "path", asset["path"] },
						{ "nameInBundle", asset["nameInBundle"] },
						{ "type", type }};
					// Each asset must have a name string, because the name is lowercased here.
					AssetIdentity.Key key = new AssetIdentity.Key(name.ToLower(), type);
					result._index[key] = dataEntry;
				}
			}

			if (!data["defaultBundle"].IsNull)
			{
				result._defaultBundlePath = (string)data["defaultBundle"]["path"];
			}
			return result;
		}
		
		public DataElement GetAssetEntry(string assetName, Type type)
		{
			return GetAssetEntry(assetName, type.Name);
		}

		public DataElement GetAssetEntry(string assetName, string type)
		{
			AssetIdentity.Key key = new AssetIdentity.Key(assetName.ToLower(), type);
			return _index[key];
		}
		
		public DataElement GetAssetEntry<TAsset>(string assetName)
		{
			AssetIdentity.Key key = new AssetIdentity.Key(assetName.ToLower(), typeof(TAsset));
			return _index[key];
		}
		
		public DataElement GetBundleEntry(string bundleName)
		{
			return _catalog[bundleName];
		}
	}
}
