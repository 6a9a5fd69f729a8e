/*
 * Keeps loaded values in memory and loads missing ones asynchronously through coroutines. Request
 * first checks the stored entries; on a miss it reuses a queued or in-flight request for the same
 * key or else queues a new one. Each channel coroutine started in the constructor takes one queued
 * request at a time, runs the loader, stores the result with Add and then notifies that request's
 * listeners. Entries track a retain count and a request rate. When Add finds the cache full, it
 * evicts the unretained entry with the lowest rate and passes its value to the destroyer.
 */
namespace TabTale {
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	public abstract class ValueCache<TKey, TValue> : IValueCache<TKey, TValue>, IValueStore<TKey, TValue> where TKey : class where TValue : class {

		protected ICoroutineFactory _coroutineFactory;

		#region Fields
		private bool _active = true;
		/// <summary>
		/// Requests waiting for a free channel, in arrival order. Cancel can also remove them from
		/// the middle.
		/// </summary>
		private ListQueue<CacheRequest> _requests = new ListQueue<CacheRequest>();
		Func<TKey, Action<TValue>, IEnumerator> _valueLoader;
		Action<TValue> _valueDestroyer;

		private int _maxSize;
		/// <summary>
		/// One slot per channel, holding the request that channel is serving, or null while it is
		/// idle. ActiveRequestsCount counts the non-null slots.
		/// </summary>
		private CacheRequest[] _channels;

		#endregion

		/// <summary>
		/// The events start with empty handlers, so they can be raised without a null check.
		/// </summary>
		public event Action<IRequest<TKey, TValue>> RequestServed = (IRequest<TKey, TValue> r) => { };

		public event Action<TKey> Miss = (TKey k) => { };

		public event Action<TKey, TValue> Hit = (TKey k, TValue v) => { };

		protected ValueCache(ICoroutineFactory coroutineFactory,
		                     Func<TKey, Action<TValue>, IEnumerator> valueLoader,
		                     Action<TValue> valueDestroyer,
		                     int maxSize,
		                     int numChannels = 1) {

			_coroutineFactory = coroutineFactory;
			_valueLoader = valueLoader;
			_valueDestroyer = valueDestroyer;
			_maxSize = maxSize;

			_channels = new CacheRequest[numChannels];
			for (var i = 0; i < numChannels; i++) {
				_coroutineFactory.StartCoroutine(
					() => ServeRequests(i)
				);
			}
		}

		/// <summary>
		/// Uses a default capacity of 20. The shorter constructors below also swap in a destroyer
		/// that does nothing.
		/// </summary>
		protected ValueCache(ICoroutineFactory coroutineFactory, Func<TKey, Action<TValue>, IEnumerator> valueLoader, Action<TValue> valueDestroyer, int numChannels = 1)
			: this(coroutineFactory, valueLoader, valueDestroyer, 20, numChannels) {}

		protected ValueCache(ICoroutineFactory coroutineFactory,
		                     Func<TKey, Action<TValue>, IEnumerator> valueLoader,
		                     int maxSize,
		                     int numChannels = 1)
			: this(coroutineFactory, valueLoader, (TValue v) => { }, maxSize, numChannels) { }

		protected ValueCache(ICoroutineFactory coroutineFactory,
			Func<TKey, Action<TValue>, IEnumerator> valueLoader,
			int numChannels = 1)
			: this(coroutineFactory, valueLoader, (TValue v) => { }, 20, numChannels) { }

		#region Properties

		public int PendingRequestsCount {
			get { return _requests.Count; }
		}

		public int ActiveRequestsCount {
			get {
				return _channels.Count(c => c != null);
			}
		}

		#endregion

		public IRequest<TKey,TValue> FindRequest(TKey key) {

			CacheRequest r1 = _requests.FirstOrDefault(r => r.Key == key);
			if (r1 != null) {
				return r1;
			}

			CacheRequest r2 = _channels.Where(r => r != null).FirstOrDefault(r => r.Key == key);
			if (r2 != null) {
				return r2;
			}

			return null;
		}

		public IRequest<TKey,TValue> Request(TKey key) {
			return Request(key, false);
		}

		public IBatchRequest<TKey,TValue> RequestBatch(IEnumerable<TKey> keys) {
			return RequestBatch(keys, false);
		}

		public TValue Get(TKey key) {
			return Get(key, false);
		}

		public int RetainedItemCount {
			get {
				return _data.Values.Count(ce => ce.RefCount > 0);
			}
		}

		/// <summary>
		/// Only reads the stored entries and never starts a load. A miss raises Miss and returns
		/// null. A hit counts toward the entry's request rate, which lowers its chance of eviction.
		/// </summary>
		public TValue Get(TKey key, bool retain) {
			CacheEntry entry = null;
			if (_data.TryGetValue(key, out entry)) {
				if (retain) {
					entry.Retain();
				}
				entry.IncRequestCount();
				Hit(key, entry.Value);
				return entry.Value;
			}

			Miss(key);
			return null;
		}

		public IRequest<TKey,TValue> Request(TKey key, bool retain) {
			// A null key is answered at once with a completed result whose value is null.
			if (key == null) {
				return new CacheHit(null, null);
			}

			CacheEntry entry = null;
			if (_data.TryGetValue(key, out entry)) {
				if (retain) {
					entry.Retain();
				}
				entry.IncRequestCount();
				Hit(key, entry.Value);
				return new CacheHit(key, entry.Value);
			}

			Miss(key);

			// Matching uses == on a TKey constrained to class, so it compares references. A second
			// caller gets the existing request, and any retain flag it passed is not applied.
			CacheRequest r1 = _requests.FirstOrDefault(r => r.Key == key);
			if (r1 != null) {
				return r1;
			}

			CacheRequest r2 = _channels.Where(r => r != null).FirstOrDefault(r => r.Key == key);
			if (r2 != null) {
				return r2;
			}

			CacheRequest request = new CacheRequest(key, retain, this);

			if (!request.Done) {
				_requests.Enqueue(request);
			}

			return request;
		}

		public void Release(TValue value) {
			foreach (CacheEntry entry in _data.Values.Where(e => e.Value == value)) {
				entry.Release();
			}
		}

		protected abstract IDictionary<TKey, TValue> CreateBatchContainer();

		/// <summary>
		/// Picks the entry with RefCount zero and the lowest RequestFrequency. For example, rates
		/// of 0.5 and 2.0 evict the 0.5 entry. If every entry is retained, nothing is removed and
		/// the cache grows past its maximum size.
		/// </summary>
		private void CollectGarbage() {
			float maxScore = float.MaxValue;
			KeyValuePair<TKey, CacheEntry> lowestScored = new KeyValuePair<TKey, CacheEntry>(null, null);
			foreach (var item in _data) {
				CacheEntry entry = item.Value;
				if (entry.ReadyForGabage && entry.RequestFrequency < maxScore) {
					maxScore = item.Value.RequestFrequency;
					lowestScored = item;
				}
			}

			if (lowestScored.Key != null) {
				var entry = lowestScored.Value;
				if (entry != null) {
					var value = entry.Value;
					_valueDestroyer(value);
				}
				_data.Remove(lowestScored);
			}
		}

		/// <summary>
		/// An existing key is left untouched: the value is not replaced and retain is not applied.
		/// A new entry starts with a request count of 1.
		/// </summary>
		public void Add(TKey key, TValue value, bool retain) {
			if (_data.ContainsKey(key)) {
				return;
			}

			if (_data.Count >= _maxSize) {
				CollectGarbage();
			}

			CacheEntry entry = new CacheEntry(value);
			_data[key] = entry;
			if (retain) {
				entry.Retain();
			}
		}

		public bool Active {
			get { return _active; }
			set { _active = value; }
		}

		/// <summary>
		/// Steps through the loader by hand and forwards each yielded item, so the coroutine runner
		/// waits on whatever the loader yields. The value comes only through the callback. If the
		/// loader never calls it, null is stored and delivered. Listeners and RequestServed run
		/// only after Add, so the value is already cached when they see it.
		/// </summary>
		private IEnumerator HandleRequest(CacheRequest request) {
			TValue value = null;
			var loader = _valueLoader(request.Key, v => { value = v; });
			while (loader.MoveNext()) { 
				yield return loader.Current; 
			}
			Add(request.Key, value, request.Retain);
			request.InvokeDone(value);
			RequestServed(request);
		}

		/// <summary>
		/// While inactive, the loop polls once a second. With an empty queue it waits one frame.
		/// Otherwise it serves one request to completion before dequeuing the next, so each channel
		/// handles at most one load at a time.
		/// </summary>
		private IEnumerator ServeRequests(int channel) {

			while (! _cancel) {
				
				if (! _active) {

					yield return new UnityEngine.WaitForSeconds(1.0f);

				} else if (_requests.Count < 1) {

					yield return null;

				} else {

					_channels[channel] = _requests.Dequeue();

					if (_channels[channel] != null) {
						IEnumerator requestHandler = HandleRequest(_channels[channel]);
						while (requestHandler.MoveNext()) {
							yield return requestHandler.Current;
						}
						_channels[channel] = null;
					}

				}
			}
		}

		public bool ContainsKey(TKey key) {
			return _data.ContainsKey(key);
		}

		/// <summary>
		/// Warns about entries that are still retained, but destroys their values anyway before
		/// clearing the store. An exception is logged rather than rethrown.
		/// </summary>
		private void OnDestroy() {
			try {
				foreach (var cacheEntry in _data.Values) {
					if (cacheEntry.RefCount > 0) {
						Logger.LogWarning(LoggerModules.GameApplication, string.Format("item {0} in cache still has references to it!", cacheEntry.Value));
					}
					_valueDestroyer(cacheEntry.Value);
				}
				_data.Clear();
			} catch (Exception ex) {
				Logger.LogError(LoggerModules.GameApplication, string.Format("error destroying value cache: {0}\n{1}", ex.Message, ex.StackTrace));
			}
		}

		/// <summary>
		/// Each key goes through Request, so cached keys complete immediately and the rest share
		/// pending loads. The container comes from the subclass.
		/// </summary>
		public IBatchRequest<TKey,TValue> RequestBatch(IEnumerable<TKey> keys, bool retain) {

			ICollection<IRequest<TKey,TValue> > requests = new List<IRequest<TKey,TValue> >();
			foreach (var key in keys) {
				requests.Add(Request(key, retain));
			}

			IDictionary<TKey,TValue> container = CreateBatchContainer();

			return new BatchRequest<TKey, TValue>(requests, container);
		}

		public int Size {
			get { return _data.Count; }
		}

		protected IDictionary<TKey, CacheEntry> _data;

		#region Nested classes

		private bool _cancel = false;

		/// <summary>
		/// Bookkeeping for one stored value. RefCount comes from Retain and Release; RequestCount
		/// comes from the creation call plus one for each later hit.
		/// </summary>
		protected class CacheEntry {
			private TValue _value;
			private int _refCount = 0;
			private int _requestCount = 0;
			private float _creationTime;

			public CacheEntry(TValue value) {
				_value = value;
				_requestCount = 1;
				_creationTime = Time.time;
			}

			public int RefCount {
				get { return _refCount; }
			}
			
			public TValue Value {
				get { return _value; }
			}

			public int RequestCount {
				get { return _requestCount; }
			}

			public void IncRequestCount() {
				++_requestCount;
			}

			public void Retain() {
				++_refCount;
			}

			public bool ReadyForGabage {
				get { return _refCount == 0; }
			}
			public void Release() {
				--_refCount;
			}

			/// <summary>
			/// Requests per second since creation. For example, an entry created at 10 s with 3
			/// requests reads 3 / 6 = 0.5 at 16 s. In the frame it was created the divisor is zero,
			/// which gives positive infinity.
			/// </summary>
			public float RequestFrequency {
				get {
					return _requestCount / (Time.time - _creationTime);
				}
			}
			
		}

		#region CacheHit class

		/// <summary>
		/// The result for a value already present. It is complete from the start, so AddListener
		/// calls the listener right away, on the same call stack.
		/// </summary>
		private class CacheHit : ICancellable, IRequest<TKey, TValue> {

			TKey _key;
			TValue _value;

			public CacheHit(TKey key, TValue value) {
				_key = key;
				_value = value;
			}

			public TKey Key {
				get { return _key; }
			}

			public void AddListener(Action<IRequest<TKey, TValue>, TValue> listener) {
				listener(this, _value);
			}

			public void RemoveListener(Action<IRequest<TKey, TValue>, TValue> listener) {
			}

			public void Cancel() {
			}

			public bool Done {
				get { return true; }
			}

		}

		#endregion

		#region CacheRequest class

		/// <summary>
		/// Equality and hashing use the key alone. Contains and Remove on the queue therefore match
		/// any request with the same key.
		/// </summary>
		private class CacheRequest : ICancellable, IRequest<TKey, TValue> {
			TKey _key;
			bool _retain;
			ICollection<Action<IRequest<TKey, TValue>, TValue>> _listeners = new List<Action<IRequest<TKey, TValue>, TValue>>();
			ValueCache<TKey, TValue> _cache;

			bool _cancel;

			public CacheRequest (TKey key, bool retain, ValueCache<TKey, TValue> cache) {
				_key = key;
				_retain = retain;
				_cache = cache;
			}

			public override int GetHashCode() {
				return _key.GetHashCode();
			}

			public override bool Equals(System.Object obj)
			{
				if (obj == null) {
					return false;
				}
				CacheRequest cr = obj as CacheRequest;
				if ((System.Object)cr == null) {
					return false;
				}
				return this._key == cr._key;
			}

			bool _done;

			/// <summary>
			/// Only a queued request is removed from the queue. Listeners then receive null.
			/// </summary>
			public void Cancel()
			{
				if (_done || _cancel) {
					return;
				}
				if (_cache._requests.Contains(this)) {
					_cache._requests.Remove(this);
				}
				_cancel = true;
				InvokeDone(null);
			}

			TValue _result;

			public bool Retain {
				get { return _retain; }
			}

			public TKey Key {
				get { return _key; }
			}

			public bool Done {
				get { return _done; }
			}

			public TValue Result {
				get { return _result; }
			}

			/// <summary>
			/// Listeners are copied before they are called, so a listener may add or remove
			/// listeners. An exception in one listener is logged, and the remaining listeners still
			/// run.
			/// </summary>
			public void InvokeDone(TValue result) {
				_done = true;
				_result = result;

				IEnumerable<Action<IRequest<TKey, TValue>, TValue>> toCall = _listeners.ToList();

				foreach (var listener in toCall) {
					try {
						listener(this, result);
					} catch (Exception ex) {
						Logger.LogError(
							LoggerModules.GameApplication, 
							string.Format("error in value cache listener: {0}\n{1}", ex.Message, ex.StackTrace)
						);
					}
				}
				_listeners.Clear();
			}
			
			public void RemoveListener(Action<IRequest<TKey, TValue>, TValue> listener) {
				if (_listeners.Contains(listener)) {
					_listeners.Remove(listener);
				}
			}
			
			/// <summary>
			/// A listener added after completion is called immediately with the stored result.
			/// </summary>
			public void AddListener(Action<IRequest<TKey, TValue>, TValue> listener) {
				if (_done) {
					listener(this, _result);
				} else {
					_listeners.Add(listener);
				}
			}

			/// <summary>
			/// Both null counts as equal, one null as unequal. Otherwise the comparison is by key,
			/// through Equals.
			/// </summary>
			public static bool operator == (CacheRequest a, CacheRequest b)
			{
				if (System.Object.ReferenceEquals (a, null))
				{ return System.Object.ReferenceEquals (b, null); }
				if (System.Object.ReferenceEquals (b, null))
				{ return false; }
				return a.Equals (b);
			}

			public static bool operator != (CacheRequest a, CacheRequest b)
			{
				if (System.Object.ReferenceEquals (a, null))
				{ return !System.Object.ReferenceEquals (b, null); }
				if (System.Object.ReferenceEquals (b, null))
				{ return true; }
				return !a.Equals (b);
			}
		}
	
		#endregion

		#endregion
	}
}
