/*
 * Queues delegate jobs for a worker thread and hands each result to listeners. Request and
 * RequestBatch wrap delegates in Job or BatchJob objects and enqueue them under a lock on _jobs; a
 * subclass such as DotNetWorkerThread runs the loop that dequeues them and calls Run. Run
 * evaluates the delegates, stores the results, sets the done flag and then calls the registered
 * listeners on the worker thread. A listener added after completion or cancellation is called at
 * once on the thread that adds it. GetResult turns a single request into an enumerator that a
 * coroutine can wait on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace TabTale {
	public class WorkerThread<TResult> : IThread, IWorkerThread<TResult>, IValueStore<Func<TResult>, TResult> where TResult : class {
		/// <summary>
		/// Key identifies a queued job for FindRequest; batch jobs return null.
		/// </summary>
		protected interface IJob {
			void Run();
			Func<TResult> Key { get; }
		}

		/// <summary>
		/// Adapts a request for coroutines: Waiter yields once per step until the request's
		/// listener has stored the result.
		/// </summary>
		private class JobResult : IJobResult<TResult> {
			IEnumerator _enumerator;

			TResult _result;
			IRequest<Func<TResult>, TResult> _request;
			bool _done;
			
			public JobResult(IRequest<Func<TResult>, TResult> request) {
				_request = request;
				_request.AddListener(OnDone);
				_enumerator = Wait();
			}

			public IEnumerator Waiter { get { return _enumerator; } }
			public TResult Result { get { return _result; } }

			IEnumerator Wait() {
				while (_done == false) {
					yield return null;
				}
			}

			/// <summary>
			/// The listener removes itself, so it runs at most once for the request.
			/// </summary>
			void OnDone(IRequest<Func<TResult>, TResult> request, TResult result) {
				_done = true;
				_result = result;
				_request.RemoveListener(OnDone);
			}
		}
		
		private class BatchJob : IJob, ICancellable, IBatchRequest<Func<TResult>, TResult> {
			bool _done;
			bool _cancel;

			ICollection<Action<IBatchRequest<Func<TResult>, TResult>, IDictionary<Func<TResult>, TResult>>> _listeners = new List<Action<IBatchRequest<Func<TResult>, TResult>, IDictionary<Func<TResult>, TResult>>>();
			IEnumerable<Func<TResult>> _keys;
			DefaultingDictionary<Func<TResult>, TResult> _result = new DefaultingDictionary<Func<TResult>, TResult>(null);

			public BatchJob(IEnumerable<Func<TResult>> keys) {
				_keys = keys;
			}

			/// <summary>
			/// Before completion the listener is stored; afterwards it is called at once, outside
			/// the lock, with null after a cancel or the result dictionary otherwise.
			/// </summary>
			public void AddListener(Action<IBatchRequest<Func<TResult>, TResult>, IDictionary<Func<TResult>, TResult>> listener) {
				lock (_listeners) {
					if (!_cancel && !_done) {
						_listeners.Add(listener);
						return;
					}
				}
				if (_cancel) {
					listener(this, null);
				} else {
					listener(this, _result);
				}
			}

			public void RemoveListener(Action<IBatchRequest<Func<TResult>, TResult>, IDictionary<Func<TResult>, TResult>> listener) {
				lock (_listeners) {
					_listeners.Remove(listener);
				}
			}

			public void Cancel() {
				_cancel = true;
				InvokeListeners(null);
			}

			public bool Done { get { return _done; } }

			/// <summary>
			/// The list is copied under the lock and invoked outside it, so a listener can add or
			/// remove listeners during the callback without changing the list being enumerated.
			/// </summary>
			void InvokeListeners(IDictionary<Func<TResult>, TResult> result) {
				IEnumerable<Action<IBatchRequest<Func<TResult>, TResult>, IDictionary<Func<TResult>, TResult>>> copy = null;

				lock (_listeners) {
					copy = _listeners.ToList();
				}

				foreach (Action<IBatchRequest<Func<TResult>, TResult>, IDictionary<Func<TResult>, TResult>> listener in copy) {
					listener(this, result);
				}
			}

			/// <summary>
			/// A cancelled job only marks itself done, because Cancel has already told the
			/// listeners. A key that throws is logged and stored as null, and the other keys still
			/// run.
			/// </summary>
			public void Run() {
				if (_cancel) {
					_done = true;
					return;
				}

				foreach (Func<TResult> key in _keys) {
					try {
						_result[key] = key();
					}
					catch (Exception exc) {
						_result[key] = null;
						GameApplication.Instance.PostLogError(LoggerModules.Threading, string.Format("exception in performance of batch thread job: {0}\n{1}", exc.Message, exc.StackTrace));
					}
				}

				_done = true;
				InvokeListeners(_result);
			}

			public Func<TResult> Key {
				get {
					return null;
				}
			}
		}

		/// <summary>
		/// Holds one delegate and its result; it follows the same listener and cancel rules as
		/// BatchJob.
		/// </summary>
		private class Job : IJob, IRequest<Func<TResult>, TResult>, ICancellable {
			TResult _result;

			bool _done;
			bool _cancel;

			ICollection<Action<IRequest<Func<TResult>, TResult>, TResult>> _listeners = new List<Action<IRequest<Func<TResult>, TResult>, TResult>>();
			Func<TResult> _key;

			public Job(Func<TResult> action) {
				_key = action;
			}

			public void AddListener(Action<IRequest<Func<TResult>, TResult>, TResult> listener) {
				lock (_listeners) {
					if (!_cancel && !_done) {
						_listeners.Add(listener);
						return;
					}
				}
				if (_cancel) {
					RunListener(listener, null);
				} else {
					RunListener(listener);
				}
			}

			void RunListener(Action<IRequest<Func<TResult>, TResult>, TResult> listener) {
				RunListener(listener, _result);
			}

			/// <summary>
			/// Catches and logs exceptions from listeners called at once, so one faulty listener
			/// does not break AddListener.
			/// </summary>
			void RunListener(Action<IRequest<Func<TResult>, TResult>, TResult> listener, TResult result) {
				try {
					listener(this, result);
				}
				catch (Exception exc) {
					Logger.LogError(LoggerModules.Threading, string.Format("thread {0}: exception in listener: {1}\n{2}", Thread.CurrentThread.ManagedThreadId, exc.Message, exc.StackTrace));
				}
			}

			public void RemoveListener(Action<IRequest<Func<TResult>, TResult>, TResult> listener) {
				lock (_listeners) {
					_listeners.Remove(listener);
				}
			}

			public Func<TResult> Key { get { return _key; } }

			public void Cancel() {
				_cancel = true;
				InvokeListeners(null);
			}

			public bool Done { get { return _done; } }

			public void Run() {
				if (_cancel) {
					_done = true;
					return;
				}

				try {
					// Runs on the worker thread; the result becomes visible to listeners only
					// after _done is set.
					_result = _key();
				}
				catch (Exception exc) {
					_result = null;
					GameApplication.Instance.PostLogError(LoggerModules.Threading, string.Format("exception in performance of batch thread job: {0}\n{1}", exc.Message, exc.StackTrace));
				}

				_done = true;
				InvokeListeners(_result);
			}

			void InvokeListeners(TResult result) {
				IEnumerable<Action<IRequest<Func<TResult>, TResult>, TResult>> copy = null;

				lock (_listeners) {
					copy = _listeners.ToList();
				}

				foreach (Action<IRequest<Func<TResult>, TResult>, TResult> listener in copy) {
					listener(this, result);
				}
			}
		}

		protected bool _started;
		protected bool _paused;
		protected bool _stop;

		/// <summary>
		/// The queue is also the lock object, and the subclass loop locks it too.
		/// </summary>
		protected Queue<IJob> _jobs = new Queue<IJob>();
	
		private string _name;

		public event Action<IRequest<Func<TResult>, TResult>> RequestServed = r => { };

		protected WorkerThread(string name) {
			_name = name;
		}

		public IJobResult<TResult> GetResult(Func<TResult> key) {
			IRequest<Func<TResult>, TResult> request = Request(key);
			return new JobResult(request);
		}

		public string Name {
			get {
				return _name;
			}
		}

		public bool Stopped {
			get {
				return _stop;
			}
		}

		public void Stop() {
			_stop = true;
		}

		public bool Started {
			get {
				return _started;
			}
		}

		public bool Paused {
			get {
				return _paused;
			}
			set {
				_paused = value;
			}
		}

		/// <summary>
		/// Jobs are queued in FIFO order; the returned request is the Job itself, so callers can
		/// attach listeners or cast it to cancel it.
		/// </summary>
		public IRequest<Func<TResult>, TResult> Request(Func<TResult> key) {
			Job job = new Job(key);

			lock (_jobs) {
				_jobs.Enqueue(job);
			}

			return job;
		}

		public IBatchRequest<Func<TResult>, TResult> RequestBatch(IEnumerable<Func<TResult>> keys) {
			BatchJob job = new BatchJob(keys);

			lock (_jobs) {
				_jobs.Enqueue(job);
			}

			return job;
		}

		public IRequest<Func<TResult>, TResult> FindRequest(Func<TResult> key) {
			IJob job = null;
			lock (_jobs) {
				// Only jobs still waiting in the queue are found, since running jobs have already
				// been dequeued. Delegates are compared by delegate equality, and a null key
				// matches the first batch job, whose cast then yields null.
				job = _jobs.FirstOrDefault(p => p.Key == key);
			}
			return job as IRequest<Func<TResult>, TResult>;
		}
	}
}
