/*
 * A task that finishes after a delay in seconds and then a number of frames, run as a coroutine
 * through the injected factory. Start and Handle both drive the Wait enumerator, which sets the
 * state to Done and raises Done when it ends.
 */
using System;
using System.Collections;

using UnityEngine;

namespace TabTale {
	public class WaitTask : IProgress, ITask {
		float _time;
		int _frames;
		ICoroutineFactory _coroutineFactory;
		TaskState _state;
		DateTime _startTime;
		string _name;

		public WaitTask(ICoroutineFactory coroutineFactory, float time, int frames) {
			_coroutineFactory = coroutineFactory;
			_time = time;
			_frames = frames;
			
		}
		
		/// <summary>
		/// The empty starting handler means Done can be raised without a null check.
		/// </summary>
		public event Action<TaskEnding> Done = result => {};

		/// <summary>
		/// The time phase runs first and the frame phase after it, so time 0.5 with frames 2 waits
		/// half a second, then yields twice. A zero or negative value skips its phase.
		/// </summary>
		IEnumerator Wait() {
			if (_time > 0) {
				yield return new WaitForSeconds(_time);
			}

			if (_frames > 0) {
				for (int i = 0; i < _frames; ++i) {
					yield return null;
				}
			}

			_state = TaskState.Done;
			Done(TaskEnding.Done);
		}

		public ITask Start(Action<TaskEnding> resultHandler, float timeout = -1f) {
			// The handler stays subscribed to Done after it has fired.
			Done += resultHandler;
			return Start(timeout);
		}

		public ITask Start(float timeout = -1f) {
			_state = TaskState.Started;
			_startTime = DateTime.Now;
			_coroutineFactory.StartCoroutine(Wait);
			return this;
		}

		public void Cancel(Action<TaskEnding> resultHandler) {
			Done += resultHandler;
			Cancel();
		}

		public void Cancel() {
		}
		
		/// <summary>
		/// Runs the wait synchronously; the WaitForSeconds yield is just skipped over, so no real
		/// time passes. Done is raised once, inside Wait.
		/// </summary>
		public TaskEnding Handle() {
			_state = TaskState.Started;
			IEnumerator iter = Wait();
			while(iter.MoveNext()) { }
			_state = TaskState.Done;
			return TaskEnding.Done;
		}

		public TaskState State {
			get {
				return _state;
			}
		}

		public DateTime StartTime {
			get {
				return _startTime;
			}
		}

		public string Name {
			get {
				return _name;
			}
			set {
				_name = value;
			}
		}

		public float Progress {
			get {
				// Elapsed seconds over _time, capped at 1: with _time 2, one second in gives 0.5
				// and three seconds gives 1. Frames are not counted.
				return Mathf.Min((float)(DateTime.Now - _startTime).TotalSeconds / _time, 1);
			}
		}
	}
}
