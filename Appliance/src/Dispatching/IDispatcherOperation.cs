/*
 * Abstracts a queued dispatcher operation so callers can track its status, wait for it, abort it
 * or read its result.
 */
using System;
using System.Windows.Threading;

namespace Appliance.Dispatching {
	public interface IDispatcherOperation {
		event EventHandler Aborted;
		event EventHandler Completed;
	
		IDispatcher Dispatcher { get; }
		DispatcherPriority Priority { get; set; }
		object Result { get; }
		DispatcherOperationStatus Status { get; }
		bool Abort();
		DispatcherOperationStatus Wait();
		DispatcherOperationStatus Wait(TimeSpan timeout);
	}
}
