using System;
using System.Collections;

namespace TabTale
{
	public enum TaskState
	{
		NotStarted,
		Started,
		Done
	}

	/// <summary>
	/// How a task ended: its work ran out (Done), Cancel stopped it, its timeout passed, or its
	/// work threw.
	/// </summary>
	public enum TaskEnding
	{
		Done,
		Cancelled,
		Timeout,
		Failed
	}

	public interface IProgress
	{
		float Progress { get; }
	}

	/// <summary>
	/// A piece of work that runs over frames and reports its end once, through Done.
	/// </summary>
	public interface ITask
	{
		event Action<TaskEnding> Done;

		/// <summary>
		/// Starts the work; the timeout is in seconds, -1 for none.
		/// </summary>
		ITask Start(Action<TaskEnding> resultHandler, float timeout = -1f);

		ITask Start(float timeout = -1f);

		void Cancel(Action<TaskEnding> resultHandler);

		void Cancel();

		/// <summary>
		/// Runs the whole work at once, in this call.
		/// </summary>
		TaskEnding Handle();

		TaskState State { get; }

		DateTime StartTime { get; }

		string Name { get; set; }
	}

	public interface ITaskFactory
	{
		ITask FromEnumerableAction(Func<IEnumerator> action, string name);
	}

	public class TaskFactory : ITaskFactory
	{
		private readonly ICoroutineFactory _coroutineFactory;

		public TaskFactory(ICoroutineFactory coroutineFactory)
		{
			_coroutineFactory = coroutineFactory;
		}

		public ITask FromEnumerableAction(Func<IEnumerator> action, string name)
		{
			return new EnumerableTask(_coroutineFactory, action, name);
		}
	}

	/// <summary>
	/// A task whose work is a coroutine. Started, it runs on the coroutine factory (so what the
	/// work yields, such as WaitForSeconds, is honoured); handled, it runs at once, nested
	/// enumerators included and other yields skipped. An exception in the work ends it as Failed
	/// and is logged.
	/// </summary>
	public class EnumerableTask : ITask
	{
		private readonly ICoroutineFactory _coroutineFactory;
		private readonly Func<IEnumerator> _action;
		private TaskState _state;
		private DateTime _startTime;
		private float _timeout = -1f;
		private bool _cancelled;

		public EnumerableTask(ICoroutineFactory coroutineFactory, Func<IEnumerator> action, string name)
		{
			_coroutineFactory = coroutineFactory;
			_action = action;
			Name = name;
		}

		public event Action<TaskEnding> Done = ending => { };

		public string Name { get; set; }

		public TaskState State
		{
			get { return _state; }
		}

		public DateTime StartTime
		{
			get { return _startTime; }
		}

		public ITask Start(Action<TaskEnding> resultHandler, float timeout = -1f)
		{
			Done += resultHandler;
			return Start(timeout);
		}

		public ITask Start(float timeout = -1f)
		{
			if (_state != TaskState.NotStarted)
				return this;
			_state = TaskState.Started;
			_startTime = DateTime.Now;
			_timeout = timeout;
			_coroutineFactory.StartCoroutine(Run);
			return this;
		}

		public void Cancel(Action<TaskEnding> resultHandler)
		{
			Done += resultHandler;
			Cancel();
		}

		/// <summary>
		/// A started task ends as Cancelled before its next step; a task not started yet ends at once.
		/// </summary>
		public void Cancel()
		{
			if (_state == TaskState.Done)
				return;
			_cancelled = true;
			if (_state == TaskState.NotStarted)
				End(TaskEnding.Cancelled);
		}

		public TaskEnding Handle()
		{
			if (_state == TaskState.Done)
				return TaskEnding.Done;
			_state = TaskState.Started;
			_startTime = DateTime.Now;
			TaskEnding ending = TaskEnding.Done;
			try
			{
				Drain(_action());
			}
			catch (Exception e)
			{
				Logger.LogError(LoggerModules.Tasks, string.Format("task {0} failed: {1}", Name, e));
				ending = TaskEnding.Failed;
			}
			End(ending);
			return ending;
		}

		private static void Drain(IEnumerator work)
		{
			while (work.MoveNext())
			{
				var nested = work.Current as IEnumerator;
				if (nested != null)
					Drain(nested);
			}
		}

		private IEnumerator Run()
		{
			IEnumerator work;
			try
			{
				work = _action();
			}
			catch (Exception e)
			{
				Fail(e);
				yield break;
			}
			while (true)
			{
				if (_cancelled)
				{
					End(TaskEnding.Cancelled);
					yield break;
				}
				if (_timeout >= 0f && (DateTime.Now - _startTime).TotalSeconds > _timeout)
				{
					End(TaskEnding.Timeout);
					yield break;
				}
				bool more;
				try
				{
					more = work.MoveNext();
				}
				catch (Exception e)
				{
					Fail(e);
					yield break;
				}
				if (!more)
					break;
				yield return work.Current;
			}
			End(TaskEnding.Done);
		}

		private void Fail(Exception e)
		{
			Logger.LogError(LoggerModules.Tasks, string.Format("task {0} failed: {1}", Name, e));
			End(TaskEnding.Failed);
		}

		private void End(TaskEnding ending)
		{
			if (_state == TaskState.Done)
				return;
			_state = TaskState.Done;
			Done(ending);
		}
	}
}
