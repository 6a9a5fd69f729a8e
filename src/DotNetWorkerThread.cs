/*
 * Runs the queued jobs of WorkerThread on its own .NET thread, which the constructor starts, and
 * keeps polling the shared queue until Stop is called.
 */
using System.Threading;

namespace TabTale {
	public class DotNetWorkerThread<TResult> : WorkerThread<TResult> where TResult : class {
		Thread _thread;

		public DotNetWorkerThread(string name)
			: base(name) {
			_thread = new Thread(this.Run);
			_thread.Name = name;
			_thread.Start();
		}

		static int s_pauseSleep = 1000;
		static int s_loopSleep = 100;

		void Run() {
			_started = true;

			try {
				if (_thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId) {
				}
			}
			catch {
			}

			while (!_stop) {
				while (_paused) {
					Thread.Sleep(s_pauseSleep);
				}

				IJob job = null;

				// Only the dequeue is under the lock, so Request can enqueue while a job runs; an
				// empty queue costs one 100 ms sleep.
				lock (_jobs) {
					if (_jobs.Count > 0) {
						job = _jobs.Dequeue();
					}
				}

				if (job != null) {
					job.Run();
				}
				else {
					Thread.Sleep(s_loopSleep);
				}
			}
		}
	}
}
