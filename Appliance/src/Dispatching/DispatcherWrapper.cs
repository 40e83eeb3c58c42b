/*
 * Adapts a WPF Dispatcher to IDispatcher so callers can depend on the interface and substitute
 * another implementation. Every member forwards straight to the wrapped dispatcher with the same
 * arguments. The only translation is that each BeginInvoke result is wrapped in a
 * DispatcherOperationWrapper. DispatcherFactory and DispatcherOperationWrapper.Dispatcher build
 * these around an existing Dispatcher, and the wrapper holds no state of its own beyond that
 * reference.
 */
using System;
using System.Threading;
using System.Windows.Threading;

namespace Appliance.Dispatching {
	internal class DispatcherWrapper : IDispatcher {
		private Dispatcher _dispatcher;
		
		public DispatcherWrapper(Dispatcher dispatcher) {
			_dispatcher = dispatcher;
		}
		
		/// <summary>
		/// Subscriptions go straight to the wrapped dispatcher; the wrapper keeps no handler list,
		/// so adding and removing the same delegate stays symmetric.
		/// </summary>
		public event EventHandler ShutdownFinished {
			add { _dispatcher.ShutdownFinished += value; }
			remove { _dispatcher.ShutdownFinished -= value; }
		}
		
		public event EventHandler ShutdownStarted {
			add { _dispatcher.ShutdownStarted += value; }
			remove { _dispatcher.ShutdownStarted -= value; }
		}
		
		public event DispatcherUnhandledExceptionEventHandler UnhandledException {
			add { _dispatcher.UnhandledException += value; }
			remove { _dispatcher.UnhandledException -= value; }
		}
	
		public event DispatcherUnhandledExceptionFilterEventHandler UnhandledExceptionFilter {
			add { _dispatcher.UnhandledExceptionFilter += value; }
			remove { _dispatcher.UnhandledExceptionFilter -= value; }
		}

		public bool HasShutdownFinished {
			get { return _dispatcher.HasShutdownFinished; }
		}
		
		public bool HasShutdownStarted {
			get { return _dispatcher.HasShutdownStarted; }
		}
		
		public DispatcherHooks Hooks {
			get { return _dispatcher.Hooks; }
		}

		public Thread Thread {
			get { return _dispatcher.Thread; }
		}

		/// <summary>
		/// Queues the callback on the dispatcher's thread and returns at once; the returned handle
		/// exposes the operation's Status, Result and Wait.
		/// </summary>
		public IDispatcherOperation BeginInvoke(Action callback) {
			var operation = this._dispatcher.BeginInvoke(callback);
			return new DispatcherOperationWrapper(operation);
		}
		
		/// <summary>
		/// Each BeginInvoke overload returns a fresh DispatcherOperationWrapper around the
		/// operation WPF created for that call.
		/// </summary>
		public IDispatcherOperation BeginInvoke(Delegate method, params object[] args) {
			var operation = this._dispatcher.BeginInvoke(method, args);
			return new DispatcherOperationWrapper(operation);
		}
		
		public IDispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method) {
			var operation = this._dispatcher.BeginInvoke(priority, method);
			return new DispatcherOperationWrapper(operation);
		}

		public IDispatcherOperation BeginInvoke(Delegate method, DispatcherPriority priority, params object[] args) {
			var operation = this._dispatcher.BeginInvoke(method, priority, args);
			return new DispatcherOperationWrapper(operation);
		}
		
		public IDispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method, object arg) {
			var operation = this._dispatcher.BeginInvoke(priority, method, arg);
			return new DispatcherOperationWrapper(operation);
		}
		
		public IDispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method, object arg, params object[] args) {
			var operation = this._dispatcher.BeginInvoke(priority, method, arg, args);
			return new DispatcherOperationWrapper(operation);
		}

		/// <summary>
		/// Blocks the caller until the callback has run on the dispatcher's thread; unlike the
		/// other Invoke overloads it returns nothing.
		/// </summary>
		public void Invoke(Action callback) {
			this._dispatcher.Invoke(callback);
		}
		
		/// <summary>
		/// Returns whatever the delegate returns, boxed as object, once it has run on the
		/// dispatcher's thread.
		/// </summary>
		public object Invoke(Delegate method, params object[] args) {
			return _dispatcher.Invoke(method, args);
		}
		
		public object Invoke(DispatcherPriority priority, Delegate method) {
			return _dispatcher.Invoke(priority, method);
		}
		
		/// <summary>
		/// The overloads taking a TimeSpan bound how long the caller waits for the dispatcher to
		/// run the delegate.
		/// </summary>
		public object Invoke(Delegate method, TimeSpan timeout, params object[] args) {
			return _dispatcher.Invoke(method, timeout, args);
		}

		public object Invoke(Delegate method, DispatcherPriority priority, params object[] args) {
			return _dispatcher.Invoke(method, priority, args);
		}
		
		public object Invoke(DispatcherPriority priority, Delegate method, object arg) {
			return _dispatcher.Invoke(priority, method, arg);
		}
		
		public object Invoke(DispatcherPriority priority, TimeSpan timeout, Delegate method) {
			return _dispatcher.Invoke(priority, timeout, method);
		}
		
		public object Invoke(Delegate method, TimeSpan timeout, DispatcherPriority priority, params object[] args) {
			return _dispatcher.Invoke(method, timeout, priority, args);
		}
		
		public object Invoke(DispatcherPriority priority, Delegate method, object arg, params object[] args) {
			return _dispatcher.Invoke(priority, method, arg, args);
		}
		
		public object Invoke(DispatcherPriority priority, TimeSpan timeout, Delegate method, object arg) {
			return _dispatcher.Invoke(priority, timeout, method, arg);
		}
				
		public object Invoke(DispatcherPriority priority, TimeSpan timeout, Delegate method, object arg, params object[] args) {
			return _dispatcher.Invoke(priority, timeout, method, arg, args);
		}

		/// <summary>
		/// True when the calling thread is the dispatcher's thread; ThreadContext uses this to
		/// decide between running inline and marshalling.
		/// </summary>
		public bool CheckAccess() {
			return _dispatcher.CheckAccess();
		}
		
		/// <summary>
		/// Unlike CheckAccess, this throws InvalidOperationException instead of returning false
		/// when called from another thread.
		/// </summary>
		public void VerifyAccess() {
			_dispatcher.VerifyAccess();
		}

		/// <summary>
		/// Dispose the returned value to resume processing; until then the dispatcher does not
		/// process queued work.
		/// </summary>
		public DispatcherProcessingDisabled DisableProcessing() {
			return _dispatcher.DisableProcessing();
		}
		
		/// <summary>
		/// Queues the shutdown at the given priority and returns without waiting for it to finish.
		/// </summary>
		public void BeginInvokeShutdown(DispatcherPriority priority) {
			_dispatcher.BeginInvokeShutdown(priority);
		}
		
		/// <summary>
		/// Shuts the dispatcher down synchronously, unlike BeginInvokeShutdown.
		/// </summary>
		public void InvokeShutdown() {
            _dispatcher.InvokeShutdown();
		}
	}
}
