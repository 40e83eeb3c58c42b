using System;
using InputDeviceInjector;

namespace ManagedInterop
{
    internal partial class MouseInjectorHandle : IDisposable
    {
        private unsafe IMouseActionInjector* _ptr;

        public unsafe MouseInjectorHandle()
        {
            _ptr = null;
        }

        public static unsafe IMouseActionInjector* op_MemberSelection(MouseInjectorHandle handle)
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
