/*
 * Owns a native mouse injector handle created in the constructor and releases it through the
 * standard dispose pattern, forwarding the release to that handle.
 */
using System;
using System.Runtime.ExceptionServices;
using ManagedInterop;

namespace InputDeviceInjector.Managed
{
    public class MouseActionInjector : IDisposable
    {
        private readonly MouseInjectorHandle m_mouseActionInjector;

        public MouseActionInjector()
        {
            m_mouseActionInjector = new MouseInjectorHandle();
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposeManagedResources)
        {
            if (disposeManagedResources)
            {
                try
                {
                }
                finally
                {
                    // Inside a finally block, this release cannot be cut short by a thread abort.
                    m_mouseActionInjector.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}   // InputDeviceInjector.Managed
