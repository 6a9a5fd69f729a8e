using System;
using System.Collections.Generic;

namespace TabTale
{
	/// <summary>
	/// A dictionary whose indexer gives the default value for a missing key (and stores nothing).
	/// </summary>
	public class DefaultingDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		private readonly TValue _defaultValue;

		public DefaultingDictionary()
		{
		}

		public DefaultingDictionary(TValue defaultValue)
		{
			_defaultValue = defaultValue;
		}

		public new TValue this[TKey key]
		{
			get
			{
				TValue value;
				return TryGetValue(key, out value) ? value : _defaultValue;
			}
			set { base[key] = value; }
		}
	}

	public static class DefaultingDictionaryExtensions
	{
		/// <summary>
		/// The items by key; a later item with a key already seen replaces the earlier one.
		/// </summary>
		public static DefaultingDictionary<TKey, TItem> ToDefaultingDictionary<TItem, TKey>(this IEnumerable<TItem> items, Func<TItem, TKey> key)
		{
			return items.ToDefaultingDictionary(key, item => item, default(TItem));
		}

		public static DefaultingDictionary<TKey, TValue> ToDefaultingDictionary<TItem, TKey, TValue>(this IEnumerable<TItem> items, Func<TItem, TKey> key, Func<TItem, TValue> value)
		{
			return items.ToDefaultingDictionary(key, value, default(TValue));
		}

		public static DefaultingDictionary<TKey, TValue> ToDefaultingDictionary<TItem, TKey, TValue>(this IEnumerable<TItem> items, Func<TItem, TKey> key, Func<TItem, TValue> value, TValue defaultValue)
		{
			var result = new DefaultingDictionary<TKey, TValue>(defaultValue);
			foreach (TItem item in items)
				result[key(item)] = value(item);
			return result;
		}
	}

	/// <summary>
	/// A sorted dictionary whose indexer gives the default value for a missing key.
	/// </summary>
	public class DefaultingSortedDictionary<TKey, TValue> : SortedDictionary<TKey, TValue>
	{
		private readonly TValue _defaultValue;

		public DefaultingSortedDictionary(TValue defaultValue)
		{
			_defaultValue = defaultValue;
		}

		public new TValue this[TKey key]
		{
			get
			{
				TValue value;
				return TryGetValue(key, out value) ? value : _defaultValue;
			}
			set { base[key] = value; }
		}
	}

	/// <summary>
	/// A dictionary whose indexer adds a new value for a missing key, so d[a][b] = x needs no set-up.
	/// </summary>
	public class AutoDictionary<TKey, TValue> : Dictionary<TKey, TValue> where TValue : new()
	{
		public new TValue this[TKey key]
		{
			get
			{
				TValue value;
				if (!TryGetValue(key, out value))
				{
					value = new TValue();
					Add(key, value);
				}
				return value;
			}
			set { base[key] = value; }
		}
	}

	/// <summary>
	/// A first-in first-out queue that can also be searched and have any item removed.
	/// </summary>
	public class ListQueue<T> : List<T>
	{
		public void Enqueue(T item)
		{
			Add(item);
		}

		public T Dequeue()
		{
			if (Count == 0)
				throw new InvalidOperationException("the queue is empty");
			T item = this[0];
			RemoveAt(0);
			return item;
		}
	}

	/// <summary>
	/// Something that tells its id.
	/// </summary>
	public interface IIdentifiable<T>
	{
		T GetId();
	}

	/// <summary>
	/// A pair of values.
	/// </summary>
	public class Tuple<T1, T2>
	{
		public Tuple(T1 first, T2 second)
		{
			First = first;
			Second = second;
		}

		public T1 First { get; private set; }

		public T2 Second { get; private set; }
	}
}
