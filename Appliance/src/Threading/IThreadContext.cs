/*
 * Runs actions on the UI thread or on background threads.
 */
using System;

namespace Appliance.Threading
{
	public interface IThreadContext
	{
		void BeginInvokeOnUiThread(Action action);
		void BeginInvokeOnBackgroundThread(Action action);
		void InvokeOnUiThread(Action action);
	}
}
