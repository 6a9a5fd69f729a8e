using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace TabTale
{
	public static class StringExtensions
	{
		public static bool IsNullOrEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>
		/// The string's UTF-8 bytes.
		/// </summary>
		public static byte[] ToByteArray(this string value)
		{
			return Encoding.UTF8.GetBytes(value);
		}

		/// <summary>
		/// The items joined by ", " (empty for no items).
		/// </summary>
		public static string ToCommaSeparateList(this IEnumerable<string> items)
		{
			return items == null ? string.Empty : string.Join(", ", items);
		}

		/// <summary>
		/// The value's text, or "null" for none.
		/// </summary>
		public static string ToStringNullOk(this object value)
		{
			return value == null ? "null" : value.ToString();
		}
	}

	public static class EnumerableExtensions
	{
		private static readonly System.Random s_random = new System.Random();

		public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
		{
			return items == null || !items.Any();
		}

		/// <summary>
		/// Up to count different items, picked at random, in random order.
		/// </summary>
		public static IEnumerable<T> SelectRandom<T>(this IEnumerable<T> items, int count)
		{
			return items.Shuffle().Take(count);
		}

		/// <summary>
		/// The first item of each key, in order.
		/// </summary>
		public static IEnumerable<T> SelectDistinct<T, TKey>(this IEnumerable<T> items, Func<T, TKey> key)
		{
			var seen = new HashSet<TKey>();
			foreach (T item in items)
			{
				if (seen.Add(key(item)))
					yield return item;
			}
		}

		/// <summary>
		/// The items in a random order, as a new list.
		/// </summary>
		public static IList<T> Shuffle<T>(this IEnumerable<T> items)
		{
			var result = new List<T>(items);
			lock (s_random)
			{
				for (int i = result.Count - 1; i > 0; --i)
				{
					int j = s_random.Next(i + 1);
					T swap = result[i];
					result[i] = result[j];
					result[j] = swap;
				}
			}
			return result;
		}
	}

	public static class ColorUtils
	{
		/// <summary>
		/// "rrggbb" or "rrggbbaa", with or without a leading '#'; white for text that isn't that.
		/// </summary>
		public static Color HexToColor(this string hex)
		{
			if (hex == null)
				return Color.white;
			hex = hex.TrimStart('#');
			uint value;
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
				return Color.white;
			if (hex.Length == 6)
				value = (value << 8) | 0xff;
			return new Color(
				((value >> 24) & 0xff) / 255f,
				((value >> 16) & 0xff) / 255f,
				((value >> 8) & 0xff) / 255f,
				(value & 0xff) / 255f);
		}

		/// <summary>
		/// Whether two colour texts name the same colour ("#FFFFFF", "ffffff" and "ffffffff" do);
		/// two empty or null texts are equal, an empty and a colour are not.
		/// </summary>
		public static bool Compare(string first, string second)
		{
			if (string.IsNullOrEmpty(first) || string.IsNullOrEmpty(second))
				return string.IsNullOrEmpty(first) == string.IsNullOrEmpty(second);
			return first.HexToColor() == second.HexToColor();
		}

		/// <summary>
		/// "rrggbbaa", lower case.
		/// </summary>
		public static string ToHex(this Color color)
		{
			return string.Format("{0:x2}{1:x2}{2:x2}{3:x2}", ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));
		}

		private static int ToByte(float channel)
		{
			return Mathf.Clamp(Mathf.RoundToInt(channel * 255f), 0, 255);
		}
	}

	public static class TransformExtensions
	{
		/// <summary>
		/// The transform as a RectTransform; null when it is a plain transform.
		/// </summary>
		public static RectTransform GetRectTransform(this Transform transform)
		{
			return transform as RectTransform;
		}

		/// <summary>
		/// The transform of the outermost Canvas above (or on) this one; null outside any canvas.
		/// </summary>
		public static Transform GetRootCanvasTransform(this Transform transform)
		{
			Transform root = null;
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (t.GetComponent<Canvas>() != null)
					root = t;
			}
			return root;
		}

		/// <summary>
		/// Whether an ancestor (not the transform itself) carries the tag.
		/// </summary>
		public static bool IsDescendantOf(this Transform transform, string tag)
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				if (t.CompareTag(tag))
					return true;
			}
			return false;
		}
	}

	public static class GameObjectExtensions
	{
		/// <summary>
		/// SetActive on an object that may be missing or destroyed (then nothing happens and the
		/// answer is false).
		/// </summary>
		public static bool SetActiveSafe(this GameObject gameObject, bool active)
		{
			if (gameObject == null)
				return false;
			gameObject.SetActive(active);
			return true;
		}
	}

	public static class ComponentUtils
	{
		/// <summary>
		/// The live T, or a new one on its own object that lives across scenes.
		/// </summary>
		public static T GetSingleton<T>() where T : Component
		{
			T existing = UnityEngine.Object.FindObjectOfType<T>();
			if (existing != null)
				return existing;
			return CreateComponentObject<T>(true, string.Empty);
		}

		/// <summary>
		/// A new object carrying a new T, named name (or T's name when that is empty), kept
		/// across scene loads if dontDestroyOnLoad.
		/// </summary>
		public static T CreateComponentObject<T>(bool dontDestroyOnLoad, string name) where T : Component
		{
			var gameObject = new GameObject(string.IsNullOrEmpty(name) ? typeof(T).Name : name);
			if (dontDestroyOnLoad)
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
			return gameObject.AddComponent<T>();
		}
	}
}
