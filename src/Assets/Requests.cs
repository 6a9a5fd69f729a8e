using System;
using System.Collections;
using System.Collections.Generic;

namespace TabTale
{
    public interface ICancellable
    {
        void Cancel();

        /// <summary>
        /// The request has delivered (or was cancelled).
        /// </summary>
        bool Done { get; }
    }

    /// <summary>
    /// A value asked for by key, delivered once to its listeners (null when it could not be had);
    /// a listener added after the delivery is called at once.
    /// </summary>
    public interface IRequest<TKey, TValue> : ICancellable
    {
        TKey Key { get; }

        void AddListener(Action<IRequest<TKey, TValue>, TValue> listener);

        void RemoveListener(Action<IRequest<TKey, TValue>, TValue> listener);
    }

    /// <summary>
    /// Values asked for by several keys, delivered together (null when any could not be had).
    /// </summary>
    public interface IBatchRequest<TKey, TValue> : ICancellable
    {
        void AddListener(Action<IBatchRequest<TKey, TValue>, IDictionary<TKey, TValue>> listener);

        void RemoveListener(Action<IBatchRequest<TKey, TValue>, IDictionary<TKey, TValue>> listener);
    }

    /// <summary>
    /// Hands out values by key, through requests.
    /// </summary>
    public interface IValueStore<TKey, TValue>
    {
        IRequest<TKey, TValue> Request(TKey key);

        /// <summary>
        /// The request for the key that is waiting or being served; null if none.
        /// </summary>
        IRequest<TKey, TValue> FindRequest(TKey key);
    }

    /// <summary>
    /// A request that is served by a loader and delivers its value to its listeners.
    /// </summary>
    public class ValueRequest<TKey, TValue> : IRequest<TKey, TValue> where TValue : class
    {
        private readonly List<Action<IRequest<TKey, TValue>, TValue>> _listeners = new List<Action<IRequest<TKey, TValue>, TValue>>();
        private readonly TKey _key;
        private TValue _value;

        public ValueRequest(TKey key)
        {
            _key = key;
        }

        public TKey Key
        {
            get { return _key; }
        }

        public bool Done { get; private set; }

        public bool Cancelled { get; private set; }

        public TValue Value
        {
            get { return _value; }
        }

        public void AddListener(Action<IRequest<TKey, TValue>, TValue> listener)
        {
            if (Done)
            {
                listener(this, _value);
            }
            else
            {
                _listeners.Add(listener);
            }
        }

        public void RemoveListener(Action<IRequest<TKey, TValue>, TValue> listener)
        {
            _listeners.Remove(listener);
        }

        /// <summary>
        /// The request is dropped; its listeners get null.
        /// </summary>
        public void Cancel()
        {
            if (Done)
            {
                return;
            }
            Cancelled = true;
            Deliver(null);
        }

        /// <summary>
        /// Gives the value to the listeners, once; a listener that throws is logged.
        /// </summary>
        public void Deliver(TValue value)
        {
            if (Done)
            {
                return;
            }
            Done = true;
            _value = value;
            foreach (var listener in _listeners.ToArray())
            {
                try
                {
                    listener(this, value);
                }
                catch (Exception e)
                {
                    Logger.LogError(LoggerModules.GameApplication, string.Format("error in listener to request {0}: {1}", _key, e));
                }
            }
            _listeners.Clear();
        }
    }

    /// <summary>
    /// A value store that loads each value with a loader coroutine, serving at most maxRequests
    /// requests at a time in the order they came, and runs the idle worker (to its end) whenever
    /// nothing is asked for. It keeps no values: each request is loaded anew, but a request for a
    /// key that is waiting or being served shares it.
    /// </summary>
    public class MapValueStore<TKey, TValue> : IValueStore<TKey, TValue> where TValue : class
    {
        private readonly ICoroutineFactory _coroutineFactory;
        private readonly Func<TKey, Action<TValue>, IEnumerator> _loader;
        private readonly Func<IEnumerator> _idleWorker;
        private readonly int _maxRequests;
        private readonly List<ValueRequest<TKey, TValue>> _waiting = new List<ValueRequest<TKey, TValue>>();
        private readonly List<ValueRequest<TKey, TValue>> _serving = new List<ValueRequest<TKey, TValue>>();

        public MapValueStore(ICoroutineFactory coroutineFactory, Func<TKey, Action<TValue>, IEnumerator> loader, Func<IEnumerator> idleWorker, int maxRequests = 1)
        {
            _coroutineFactory = coroutineFactory;
            _loader = loader;
            _idleWorker = idleWorker;
            _maxRequests = Math.Max(1, maxRequests);
            coroutineFactory.StartCoroutine(Serve);
        }

        public IRequest<TKey, TValue> Request(TKey key)
        {
            var request = FindRequest(key);
            if (request != null)
            {
                return request;
            }
            var created = new ValueRequest<TKey, TValue>(key);
            _waiting.Add(created);
            return created;
        }

        public IRequest<TKey, TValue> FindRequest(TKey key)
        {
            var comparer = EqualityComparer<TKey>.Default;
            foreach (var request in _serving)
            {
                if (comparer.Equals(request.Key, key))
                {
                    return request;
                }
            }
            foreach (var request in _waiting)
            {
                if (comparer.Equals(request.Key, key) && !request.Done)
                {
                    return request;
                }
            }
            return null;
        }

        private IEnumerator Serve()
        {
            while (true)
            {
                _waiting.RemoveAll(r => r.Done);
                while (_waiting.Count > 0 && _serving.Count < _maxRequests)
                {
                    var request = _waiting[0];
                    _waiting.RemoveAt(0);
                    _serving.Add(request);
                    _coroutineFactory.StartCoroutine(() => Load(request));
                }

                if (_waiting.Count == 0 && _serving.Count == 0 && _idleWorker != null)
                {
                    var idle = _idleWorker();
                    while (idle.MoveNext())
                    {
                        yield return idle.Current;
                    }
                }
                yield return null;
            }
        }

        private IEnumerator Load(ValueRequest<TKey, TValue> request)
        {
            TValue value = null;
            IEnumerator loader = null;
            try
            {
                loader = _loader(request.Key, v => value = v);
            }
            catch (Exception e)
            {
                Logger.LogError(LoggerModules.GameApplication, string.Format("loading {0} failed: {1}", request.Key, e));
            }
            while (loader != null && !request.Done)
            {
                bool more;
                try
                {
                    more = loader.MoveNext();
                }
                catch (Exception e)
                {
                    Logger.LogError(LoggerModules.GameApplication, string.Format("loading {0} failed: {1}", request.Key, e));
                    more = false;
                }
                if (!more)
                {
                    break;
                }
                yield return loader.Current;
            }
            _serving.Remove(request);
            request.Deliver(value);
        }
    }
}
