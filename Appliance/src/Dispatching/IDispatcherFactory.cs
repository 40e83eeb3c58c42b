using System.Windows.Threading;

namespace Appliance.Dispatching {
	public interface IDispatcherFactory {
		/// <summary>
		/// Create an Appliance dispatcher for this thread. Do not use this
		/// method on a background thread, or the dispatcher will associate itself
		/// with the background thread; instead, use the version of this method
		/// that takes a Dispatcher, passed from another thread (e.g., the main
		/// UI thread).
		/// </summary>
		IDispatcher Create();
		/// <summary>
		/// Create an Appliance dispatcher from a Dispatcher. This method can be
		/// used from, e.g., a background thread, to create an Appliance dispatcher
		/// using an existing Dispatcher that was obtained from the main UI
		/// thread.
		/// </summary>
		IDispatcher Create(Dispatcher dispatcher);
	}
}
