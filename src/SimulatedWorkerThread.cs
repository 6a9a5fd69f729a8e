#define LOG_ERROR

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;

namespace TabTale
{
	/// <summary>
	/// Simulated worker thread that copes with Unity editor,
	/// where threads may not work, becuse the editor thread queue 
	/// can be busy with serving GUI.
	/// </summary>
	/// <typeparam name="TResult"></typeparam>
	public class SimulatedWorkerThread<TResult> : WorkerThread<TResult> where TResult : class
	{
		#region Constructors
		public SimulatedWorkerThread(string name)
			: base(name)
		{			
			// Keeps the coroutine alive across scene loads; destroying this object ends it.
			_gameObject = new GameObject(name);
			GameObject.DontDestroyOnLoad(_gameObject);

			_behaviour = _gameObject.AddComponent<EditorWorkerThreadBehaviour>();
			// Run executes as a coroutine in Unity's main loop, so each job runs to completion
			// inside one frame.
			_behaviour.StartCoroutine(Run());
		}
		#endregion
			
		#region Private			
		private IEnumerator Run()
		{
			_started = true;
			while (!_stop)
			{
				// check if need to pause
				while (_paused)
				{
						yield return new WaitForSeconds(1.0f);
				}

				// extract job
				IJob job = null;
				// The lock covers only the dequeue, so job.Run executes without holding it.
				Monitor.Enter(_jobs);
				try
				{
					if (_jobs.Count > 0)
					{
							job = _jobs.Dequeue();
					}
				}
				finally
				{
					Monitor.Exit(_jobs);
				}

				// run job
				if (job != null)
				{
						job.Run();
				}
				// wait a bit
				else
				{
						// An empty queue is polled every 0.1 seconds.
						yield return new WaitForSeconds(0.1f);
				}
			}

			if (_gameObject != null)
			{
				GameObject.DestroyObject(_gameObject);
			}
		}
		#endregion

		#region Fields
		private GameObject _gameObject;
		private EditorWorkerThreadBehaviour _behaviour;
		#endregion
			
	}
}
