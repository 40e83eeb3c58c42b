/*
 * Holds a raw pointer to a native keyboard injector and exposes it through op_MemberSelection. On
 * disposal it destroys the native object by calling the first vtable entry.
 */
using System;
using InputDeviceInjector;

namespace ManagedInterop
{
    internal partial class KeyboardInjectorHandle : IDisposable
    {
        private unsafe IKeyboardActionInjector* _ptr;

        public unsafe KeyboardInjectorHandle()
        {
            _ptr = null;
        }

        /// <summary>
        /// Yields null while no native object is held.
        /// </summary>
        public static unsafe IKeyboardActionInjector* op_MemberSelection(KeyboardInjectorHandle handle)
        {
            return handle._ptr;
        }

        // Deletes the native injector through its virtual destructor, as the C++ handle's destructor does.
        protected virtual unsafe void Dispose(bool disposing)
        {
            if (_ptr != null)
            {
                void** vtable = *(void***)_ptr;
                ((delegate* unmanaged[Thiscall]<IKeyboardActionInjector*, uint, void*>)vtable[0])(_ptr, 1);
                // Clearing the pointer turns a second Dispose call into a no-op instead of a
                // second delete.
                _ptr = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
