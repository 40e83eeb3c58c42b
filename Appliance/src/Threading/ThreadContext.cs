/*
 * Moves work between threads: UI work goes through the given dispatcher, and background work goes
 * to the thread pool.
 */
using System;
using System.Threading;
using Appliance.Dispatching;
using System.Windows.Threading;

namespace Appliance.Threading
{
	public class ThreadContext : IThreadContext
	{
		private IDispatcher _dispatcher;

		public ThreadContext(IDispatcher dispatcher)
		{
			_dispatcher = dispatcher;
		}
	
		public ThreadContext(Dispatcher dispatcher)
		{
			var factory = new DispatcherFactory();
			_dispatcher = factory.Create(dispatcher);
		}

		public void BeginInvokeOnUiThread(Action action)
		{
			// When the caller is already on the UI thread, the action runs inline and
			// synchronously rather than being queued.
			if (_dispatcher.CheckAccess()) {
				action();
			}
			else {
				_dispatcher.BeginInvoke(action);
			}
		}

		public void BeginInvokeOnBackgroundThread(Action action)
		{
			// The state argument is ignored; the action is captured by the lambda.
			ThreadPool.QueueUserWorkItem(s => action());
		}

		public void InvokeOnUiThread(Action action)
		{
			if (_dispatcher.CheckAccess()) {
				action();
			}
			else {
				_dispatcher.Invoke(action);
			}
		}
	}
}
