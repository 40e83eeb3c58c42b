/*
 * Creates ThreadContext instances; a WPF Dispatcher is first wrapped by ThreadContext through
 * DispatcherFactory.
 */
using Appliance.Dispatching;
using System.Windows.Threading;

namespace Appliance.Threading
{
	public class ThreadContextFactory : IThreadContextFactory
	{
		public IThreadContext Create(IDispatcher dispatcher)
		{
			return new ThreadContext(dispatcher);
		}

		public IThreadContext Create(Dispatcher dispatcher)
		{
			return new ThreadContext(dispatcher);
		}
	}
}
