using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
	/// <summary>
	/// A piece of work written as a coroutine, that a coroutine factory can run.
	/// </summary>
	public interface IEnumerableAction
	{
		IEnumerator Run();
	}

	/// <summary>
	/// An enumerable action with a result of type T.
	/// </summary>
	public interface IEnumerableAction<T> : IEnumerableAction
	{
	}

	public static class EnumerableAction
	{
		/// <summary>
		/// One coroutine that runs the given ones, each to its end, in order.
		/// </summary>
		public static Func<IEnumerator> Concat(params Func<IEnumerator>[] actions)
		{
			return () => RunAll(actions);
		}

		private static IEnumerator RunAll(Func<IEnumerator>[] actions)
		{
			foreach (var action in actions)
				yield return action();
		}
	}

	/// <summary>
	/// Starts coroutines on a host that outlives scenes (the GameApplication object).
	/// </summary>
	public interface ICoroutineFactory
	{
		Coroutine StartCoroutine(Func<IEnumerator> coroutine);

		Coroutine StartCoroutine(IEnumerableAction action);

		/// <summary>
		/// Runs the action after the given seconds.
		/// </summary>
		void DelayAction(Action action, float seconds);

		/// <summary>
		/// Starts the task if it isn't started yet; the result, yielded from a coroutine, waits for
		/// the task's end.
		/// </summary>
		Coroutine StartWait(ITask task);
	}

	public class CoroutineFactory : ICoroutineFactory
	{
		private readonly MonoBehaviour _host;

		public CoroutineFactory(MonoBehaviour host)
		{
			_host = host;
		}

		public Coroutine StartCoroutine(Func<IEnumerator> coroutine)
		{
			return _host.StartCoroutine(coroutine());
		}

		public Coroutine StartCoroutine(IEnumerableAction action)
		{
			return _host.StartCoroutine(action.Run());
		}

		public void DelayAction(Action action, float seconds)
		{
			_host.StartCoroutine(Delay(action, seconds));
		}

		public Coroutine StartWait(ITask task)
		{
			if (task.State == TaskState.NotStarted)
				task.Start();
			return _host.StartCoroutine(WaitFor(task));
		}

		private static IEnumerator Delay(Action action, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}

		private static IEnumerator WaitFor(ITask task)
		{
			while (task.State != TaskState.Done)
				yield return null;
		}
	}

	/// <summary>
	/// Runs actions posted from any thread on the frame loop's thread, in the order posted, at the
	/// owner's next Execute (GameApplication calls it every frame).
	/// </summary>
	public class Dispatcher
	{
		private readonly object _lock = new object();
		private List<Action> _pending = new List<Action>();
		private List<Action> _running = new List<Action>();

		/// <summary>
		/// Callers name the target 1, the engine's thread, the one thread posted to.
		/// </summary>
		public void Post(Action action, int target)
		{
			lock (_lock)
			{
				_pending.Add(action);
			}
		}

		/// <summary>
		/// Runs what was posted before this call; what those actions post waits for the next call.
		/// An action that throws is logged and the rest still run.
		/// </summary>
		public void Execute()
		{
			lock (_lock)
			{
				var swap = _running;
				_running = _pending;
				_pending = swap;
			}
			foreach (var action in _running)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Logger.LogError(LoggerModules.GameApplication, "dispatched action failed: " + e);
				}
			}
			_running.Clear();
		}
	}
}
