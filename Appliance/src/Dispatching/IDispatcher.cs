/*
 * Defines the dispatcher operations that the rest of the code depends on instead of the concrete
 * WPF Dispatcher, so a substitute can be provided in place of DispatcherWrapper. Its members
 * mirror Dispatcher's shutdown events and state, thread access checks and the overloads for
 * queuing or synchronously running a delegate. Queued work comes back as IDispatcherOperation
 * rather than the WPF operation type.
 */
using System;
using System.Threading;
using System.Windows.Threading;

namespace Appliance.Dispatching {
	public interface IDispatcher {
		event EventHandler ShutdownFinished;
		event EventHandler ShutdownStarted;
		
		event DispatcherUnhandledExceptionEventHandler UnhandledException;
		event DispatcherUnhandledExceptionFilterEventHandler UnhandledExceptionFilter;

		bool HasShutdownFinished { get; }
		bool HasShutdownStarted { get; }
		DispatcherHooks Hooks { get; }		
		Thread Thread { get; }

		/// <summary>
		/// BeginInvoke overloads queue the delegate and return immediately with a handle for
		/// tracking it.
		/// </summary>
		IDispatcherOperation BeginInvoke(Action callback);
		IDispatcherOperation BeginInvoke(Delegate method, params object[] args);
		IDispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method);  
		IDispatcherOperation BeginInvoke(Delegate method, DispatcherPriority priority, params object[] args);
		IDispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method, object arg);
		IDispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method, object arg, params object[] args);
	
		/// <summary>
		/// Invoke overloads block the caller until the delegate has run on the dispatcher's thread
		/// and return its result.
		/// </summary>
		void Invoke(Action callback);
		object Invoke(Delegate method, params object[] args);
		object Invoke(DispatcherPriority priority, Delegate method);  
		object Invoke(Delegate method, TimeSpan timeout, params object[] args);
		object Invoke(Delegate method, DispatcherPriority priority, params object[] args);
		object Invoke(DispatcherPriority priority, Delegate method, object arg);
		object Invoke(DispatcherPriority priority, TimeSpan timeout, Delegate method);
		object Invoke(Delegate method, TimeSpan timeout, DispatcherPriority priority, params object[] args);
		object Invoke(DispatcherPriority priority, Delegate method, object arg, params object[] args);
		object Invoke(DispatcherPriority priority, TimeSpan timeout, Delegate method, object arg);
		object Invoke(DispatcherPriority priority, TimeSpan timeout, Delegate method, object arg, params object[] args);
		
		/// <summary>
		/// CheckAccess reports whether the caller is on the dispatcher's thread; VerifyAccess
		/// throws instead.
		/// </summary>
		bool CheckAccess();
		void VerifyAccess();
		DispatcherProcessingDisabled DisableProcessing();
		void BeginInvokeShutdown(DispatcherPriority priority);
		void InvokeShutdown();
	}
}
