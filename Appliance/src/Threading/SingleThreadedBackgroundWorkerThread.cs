/*
 * Runs a dedicated thread with its own dispatcher message loop so queued callbacks execute one at
 * a time in queue order. Start must be called before BeginInvokeOnBackgroundThread, because
 * queuing goes through the dispatcher that the thread publishes. Shutdown stops the loop and
 * clears both fields so Start can run again.
 */
using System;
using System.Threading;
using System.Windows.Threading;

namespace Appliance.Threading {
	public class SingleThreadedBackgroundWorkerThread : ISingleThreadedBackgroundWorkerThread {
		private Thread _backgroundThread;
		private Dispatcher _dispatcher;

		public void Start() {
			if (_backgroundThread != null)
				return;

			// The new thread captures its own dispatcher, then Run blocks it processing the queue
			// until shutdown.
			_backgroundThread = new Thread(() => {
				_dispatcher = Dispatcher.CurrentDispatcher;
				Dispatcher.Run();
			});
			_backgroundThread.Start();

			// Wait for the dispatcher to initialize before returning from this method
			while (_dispatcher == null)
				Thread.Sleep(100);
		}

		/// <summary>
		/// Asks the loop to stop, waits up to 500 ms for the thread to exit, and aborts it if it is
		/// still running.
		/// </summary>
		public void Shutdown() {
			if (_dispatcher != null)
				_dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
			if (_backgroundThread != null) {
				_backgroundThread.Join(TimeSpan.FromMilliseconds(500));
				if (_backgroundThread.IsAlive)
					_backgroundThread.Abort();
			}

			_dispatcher = null;
			_backgroundThread = null;
		}

		public void BeginInvokeOnBackgroundThread(Action callback) {
			_dispatcher.BeginInvoke(callback);
		}
	}
}
