/*
 * Builds thread contexts from either an IDispatcher or a WPF Dispatcher.
 */
using System.Windows.Threading;
using Appliance.Dispatching;

namespace Appliance.Threading
{
	public interface IThreadContextFactory
	{
		IThreadContext Create(IDispatcher dispatcher);
		IThreadContext Create(Dispatcher dispatcher);
	}
}
