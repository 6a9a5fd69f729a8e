using System;
using System.Collections;
using System.Collections.Generic;

namespace TabTale
{
	/// <summary>
	/// A value store that keeps what it served: a retained value stays until it is released, the
	/// rest can be dropped when the cache is full.
	/// </summary>
	public interface IValueCache<TKey, TValue> : IValueStore<TKey, TValue>
	{
		IRequest<TKey, TValue> Request(TKey key, bool retain);

		IBatchRequest<TKey, TValue> RequestBatch(IEnumerable<TKey> keys, bool retain);

		void Release(TValue value);

		int Size { get; }

		int RetainedItemCount { get; }
	}

	/// <summary>
	/// A value cache that keeps its entries, and hands out its batches, in hash maps.
	/// </summary>
	public class MapValueCache<TKey, TValue> : ValueCache<TKey, TValue> where TKey : class where TValue : class
	{
		public MapValueCache(ICoroutineFactory coroutineFactory,
			Func<TKey, Action<TValue>, IEnumerator> valueLoader,
			Action<TValue> valueDestroyer,
			int maxSize,
			int numChannels = 1)
			: base(coroutineFactory, valueLoader, valueDestroyer, maxSize, numChannels)
		{
			_data = new Dictionary<TKey, CacheEntry>();
		}

		protected override IDictionary<TKey, TValue> CreateBatchContainer()
		{
			return new Dictionary<TKey, TValue>();
		}
	}
}
