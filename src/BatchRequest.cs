/*
 * Combines several keyed requests into one completion. Each request's callback writes its value
 * into a shared result dictionary, and once as many callbacks have arrived as there were requests,
 * listeners receive that dictionary, or null if any value was null. Listeners added after
 * completion are called at once with the stored result, and Cancel cancels every request and
 * completes with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace TabTale
{
	public class BatchRequest<TKey, TValue> : ICancellable, IBatchRequest<TKey, TValue> where TKey : class where TValue : class
	{
		/// <summary>
		/// With zero requests the batch is done immediately, and late listeners receive the
		/// container itself.
		/// </summary>
		public BatchRequest(IEnumerable<IRequest<TKey, TValue>> requests, IDictionary<TKey, TValue> resultContainer)
		{
			_requests = requests;
			_result = resultContainer;
			_doneResult = resultContainer;
			_numRequests = _requests.Count();
			if (_numRequests == 0)
				_done = true;
			else
			{
				foreach (IRequest<TKey, TValue> request in _requests)
					request.AddListener(OnRequest);
			}
		}

		private void OnRequest(IRequest<TKey, TValue> sender, TValue value)
		{
			// An earlier null value keeps the whole batch marked as failed.
			bool error = _error;
			if (value != null)
				_result[sender.Key] = value;
			else
				error = _error = true;
			++_requestsServed;
			// With 3 requests, the third callback triggers completion whatever order they arrive
			// in.
			if (_requestsServed >= _numRequests)
			{
				if (error) 
					InvokeDone(null);
				else 
					InvokeDone(_result);
			}
		}

		private void InvokeDone(IDictionary<TKey, TValue> result)
		{
			_done = true;
			_doneResult = result;
			foreach (Action<IBatchRequest<TKey, TValue>, IDictionary<TKey, TValue>> listener in _listeners)
			{
				try
				{
					listener(this, result);
				}
				catch (Exception e)
				{
					Logger.LogError(LoggerModules.GameApplication, String.Format("error in listener to batch request: {0}\n{1}", e.Message, e.StackTrace));
				}
			}
			// Detaching and clearing after notification keeps later listeners on the
			// immediate-call path in AddListener.
			foreach (IRequest<TKey, TValue> request in _requests)
				request.RemoveListener(OnRequest);
			_listeners.Clear();
		}

		#region IRequest
		public void AddListener(Action<IBatchRequest<TKey, TValue>, IDictionary<TKey, TValue>> listener)
		{
			// The stored result is null after a failure or a cancel.
			if (_done)
				listener(this, _doneResult);
			else
				_listeners.Add(listener);
		}
		public void RemoveListener(Action<IBatchRequest<TKey, TValue>, IDictionary<TKey, TValue>> listener)
		{
			if (_listeners.Contains(listener))
				_listeners.Remove(listener);
		}
		public void Cancel()
		{
			// The guard keeps a finished or already cancelled batch from notifying twice.
			if (_done || _cancel)
				return;
			_cancel = true;
			foreach (IRequest<TKey, TValue> request in _requests)
				request.Cancel();
			InvokeDone(null);
		}
		public bool Done { get { return _done; } }

		private ICollection<Action<IBatchRequest<TKey, TValue>, IDictionary<TKey, TValue>>> _listeners = new List<Action<IBatchRequest<TKey, TValue>, IDictionary<TKey, TValue>>>();
		private IEnumerable<IRequest<TKey, TValue>> _requests;
		private int _numRequests;
		private bool _done = false;
		private int _requestsServed = 0;
		protected IDictionary<TKey, TValue> _result;
		private IDictionary<TKey, TValue> _doneResult;
		private bool _error = false;
		#endregion
		
		#region ICancellable
		private bool _cancel=false;
		#endregion
	}
}
