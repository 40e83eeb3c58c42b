/*
 * Owns a native keyboard injector handle created in the constructor and releases it through the
 * standard dispose pattern, forwarding the release to that handle.
 */
using System;
using System.Runtime.ExceptionServices;
using ManagedInterop;

namespace InputDeviceInjector.Managed
{
    public class KeyboardActionInjector : IDisposable
    {
        private readonly KeyboardInjectorHandle m_keyboardActionInjector;

        public KeyboardActionInjector()
        {
            m_keyboardActionInjector = new KeyboardInjectorHandle();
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
                    m_keyboardActionInjector.Dispose();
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
