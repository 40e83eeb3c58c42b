/*
 * Presents a WPF DispatcherOperation through the IDispatcherOperation interface by forwarding
 * every event, property and method to the wrapped operation. DispatcherWrapper creates one of
 * these for each BeginInvoke call, so callers can check, wait on or abort queued work without
 * depending on the concrete WPF type.
 */
using System;
using System.Windows.Threading;

namespace Appliance.Dispatching {
	internal class DispatcherOperationWrapper : IDispatcherOperation {
		private DispatcherOperation _dispatcherOperation;
		
		public DispatcherOperationWrapper(DispatcherOperation dispatcherOperation) {
			_dispatcherOperation = dispatcherOperation;
		}
		
		/// <summary>
		/// Handlers are attached to the wrapped operation itself, so removing the same delegate
		/// detaches it there too.
		/// </summary>
		public event EventHandler Aborted {
			add { _dispatcherOperation.Aborted += value; }
			remove { _dispatcherOperation.Aborted -= value; }
		}
		
		public event EventHandler Completed {
			add { _dispatcherOperation.Completed += value; }
			remove { _dispatcherOperation.Completed -= value; }
		}
			
		/// <summary>
		/// Each read builds a new DispatcherWrapper around the operation's dispatcher, so two reads
		/// give distinct objects over the same Dispatcher.
		/// </summary>
		public IDispatcher Dispatcher {
			get { return new DispatcherWrapper(_dispatcherOperation.Dispatcher); }
		}
		
		public DispatcherPriority Priority {
			get { return _dispatcherOperation.Priority; }
			set { _dispatcherOperation.Priority = value; }
		}
		
		public object Result {
			get { return _dispatcherOperation.Result; }
		}
		
		public DispatcherOperationStatus Status {
			get { return _dispatcherOperation.Status; }
		}

		public bool Abort() {
			return _dispatcherOperation.Abort();
		}
				
		public DispatcherOperationStatus Wait() {
			return _dispatcherOperation.Wait();
		}
		
		public DispatcherOperationStatus Wait(TimeSpan timeout) {
			return _dispatcherOperation.Wait(timeout);
		}
	}
}
