using System;
using System.Collections;

namespace TabTale
{
	/// <summary>
	/// A thread the ThreadManager keeps.
	/// </summary>
	public interface IThread
	{
		bool Started { get; }
	}

	/// <summary>
	/// A thread that runs jobs and hands back their results.
	/// </summary>
	public interface IWorkerThread<TResult> : IThread
	{
		/// <summary>
		/// Queues the job; a coroutine yields the result's Waiter, then reads Result.
		/// </summary>
		IJobResult<TResult> GetResult(Func<TResult> key);
	}

	public interface IJobResult<TResult>
	{
		IEnumerator Waiter { get; }

		TResult Result { get; }
	}

	/// <summary>
	/// Two strings, ordered by the first, then the second (an inspector-editable pair, and a
	/// sorted key).
	/// </summary>
	[Serializable]
	public class StringPair : IComparable<StringPair>
	{
		public string First;
		public string Second;

		public StringPair(string first, string second)
		{
			First = first;
			Second = second;
		}

		public int CompareTo(StringPair other)
		{
			int first = string.CompareOrdinal(First, other.First);
			return first != 0 ? first : string.CompareOrdinal(Second, other.Second);
		}
	}
}
