/*
 * Identifies an asset by a path plus a type, and orders identities by path first and then by the
 * type's short name. The nested Key holds the same pair as two strings and adds value equality and
 * hashing, so it can act as a dictionary key. AssetIdentity builds its Key once, at construction.
 */
using System;
using UnityEngine;
using TabTale.AssetManagement;

namespace TabTale
{
	public class AssetIdentity : IComparable<AssetIdentity>
	{
		private string _path;
		private Type _type;
		private Key _key;
		
		public AssetIdentity(string path, Type type)
		{
			_path = path;
			_type = type;
			_key = new Key(path, type);
		}
		
		public int CompareTo(AssetIdentity other)
		{
			int pathComparison = string.Compare(_path, other._path);
			if (pathComparison != 0)
			{
				return pathComparison;
			}
			// When the paths are equal, the type's Name decides the order, so ("a", Texture2D)
			// sorts after ("a", Sprite).
			return string.Compare(_type.Name, other._type.Name);
		}

		public string Path
		{
			get { return _path; }
		}

		public Type Type
		{
			get { return _type; }
		}

		public Key AssetKey
		{
			get { return _key; }
		}

		public class Key : IComparable<Key>
		{
			string _path;
			string _type;
			
			/// <summary>
			/// Only Type.Name is kept, so types with the same name in different namespaces give
			/// equal keys.
			/// </summary>
			public Key(string path, Type type) : this(path, type.Name)
			{
			}
			
			public Key(string path, string type)
			{
				_path = path;
				_type = type;
			}

			public string Path
			{
				get { return _path; }
			}

			public string Type
			{
				get { return _type; }
			}

			public int CompareTo(Key other)
			{
				int pathComparison = string.Compare(_path, other._path);
				if (pathComparison != 0)
				{
					return pathComparison;
				}
				return string.Compare(_type, other._type);
			}
			
			public override bool Equals(object obj)
			{
				Key other = obj as Key;
				if (other == null)
				{
					return false;
				}
				
				return (_path == other._path) && (_type == other._type);
			}
			
			public override int GetHashCode()
			{
				return _path.GetHashCode() ^ _type.GetHashCode();
			}
		}
	}

	public class AssetIdentity<TAsset> : AssetIdentity where TAsset : UnityEngine.Object
	{
		/// <summary>
		/// Fixes the type to TAsset, so callers supply only the path.
		/// </summary>
		public AssetIdentity(string path) : base(path, typeof(TAsset))
		{
		}
	}
}
