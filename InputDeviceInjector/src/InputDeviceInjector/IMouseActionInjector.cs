using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace InputDeviceInjector
{
    // The native mouse injector interface: a class with virtual functions, its vtable pointer first.
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct IMouseActionInjector
    {
    }
}
