/*
 * Queues work to run on a dedicated background thread.
 */
using System;

namespace Appliance.Threading {
	public interface ISingleThreadedBackgroundWorkerThread {
		void BeginInvokeOnBackgroundThread(Action callback);
	}
}
