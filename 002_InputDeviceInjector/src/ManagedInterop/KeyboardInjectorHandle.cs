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

        public static unsafe IKeyboardActionInjector* op_MemberSelection(KeyboardInjectorHandle handle)
        {
            return handle._ptr;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
