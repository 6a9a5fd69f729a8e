/*
 * Hands out named worker threads from one shared instance, keyed by result type name and name.
 * Every overload funnels into the generic named one, which reuses a cached thread or creates a
 * DotNetWorkerThread. It then waits up to s_startThreadTimeout seconds for Started. If the thread
 * never starts, a SimulatedWorkerThread replaces the cache entry, so later calls get the simulated
 * thread.
 */
#define LOG_ERROR

using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
	public class ThreadManager
	{
		#region Singleton
		public static ThreadManager Instance
		{
			get
			{
				return s_instance;
			}
		}

		private static ThreadManager s_instance = new ThreadManager();
		#endregion

		#region Constructors
		ThreadManager()
		{
		}
		#endregion

		#region Public
		public IWorkerThread<TResult> GetWorkerThread<TResult>() where TResult : class
		{
			return GetWorkerThread<TResult>(s_defaultName);
		}

		public IWorkerThread<System.Object> GetWorkerThread(string name)
		{
			return GetWorkerThread<System.Object>(name);
		}

		public IWorkerThread<System.Object> GetWorkerThread()
		{
			return GetWorkerThread(s_defaultName);
		}

		public IWorkerThread<TResult> GetWorkerThread<TResult>(string name) where TResult : class
		{
			// For TResult string and name "Default" this gives
			// "TabTale_WorkerThread_String_Default".
			string threadName = String.Format("TabTale_WorkerThread_{0}_{1}", typeof(TResult).Name, name);
			StringPair pair = new StringPair(typeof(TResult).Name, name);
			IWorkerThread<TResult> result = null;

			// look for existing
			if (_workerThreads.ContainsKey(pair))
			{
				// The key holds only the type's short Name, so a cached thread of another type
				// with the same Name fails this cast and is overwritten below.
				result = _workerThreads[pair] as IWorkerThread<TResult>;
			}
			// create new
			if (result == null)
			{
				result = new DotNetWorkerThread<TResult>(threadName);
				_workerThreads[pair] = result;
			}

			// wait until started
			DateTime startTime = DateTime.Now;
			// Polls Started in a tight loop with no sleep; an already started cached thread exits
			// at once.
			while (true)
			{
				if (result.Started)
				{
					break;
				}
				else
				{
					TimeSpan time = DateTime.Now - startTime;
					if (time.TotalSeconds >= s_startThreadTimeout)
					{
						break;
					}
				}
			}
			if (!result.Started)
			{
				Logger.LogError(LoggerModules.Threading, String.Format("failed to start thread {0}: will use a simulated thread", threadName));

				// handle the case of Unity editor, where threads may not work, becuse the editor thread queue 
				// can be busy with serving GUI
				result = new SimulatedWorkerThread<TResult>(threadName);
				_workerThreads[pair] = result;
			}

			return result;
		}

		#endregion

		#region Fields
		SortedDictionary<StringPair, IThread> _workerThreads = new SortedDictionary<StringPair, IThread>();

		static string s_defaultName = "Default";
		static float s_startThreadTimeout = 3.0f;
		#endregion
	}
}
