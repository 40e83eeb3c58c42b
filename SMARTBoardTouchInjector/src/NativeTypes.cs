// The native value types of the mixed C++ module, in the form the C++ compiler gives them: opaque
// structs of the native size, enums for native enums.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct StringHandle
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct InjectorHandle
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _s__ThrowInfo
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _GUID
{
}

internal enum __enative_startup_state
{
    __uninitialized = 0,
}

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct _Container_base0
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct _Nonscalar_ptr_iterator_tag
    {
    }

    // vector<ContactPoint>: first, last, end, then its allocator
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct ContactPointVector
    {
    }

    // vector<unsigned char>: first, last, end
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct ByteVector
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct ByteAllocator
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct ContactPointAllocator
    {
    }

    // wstring: buffer, size at 16, capacity at 20
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal struct wstring
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [NativeCppClass]
    internal struct exception
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [NativeCppClass]
    internal struct runtime_error
    {
    }

    namespace tr1
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        [NativeCppClass]
        internal struct ListenerPointer
        {
        }

        [StructLayout(LayoutKind.Sequential, Size = 12)]
        [NativeCppClass]
        internal struct RefCount
        {
        }
    }
}

namespace SMARTBoardTouchInjector.Native
{
    // type, tool, x, y, pointer id, sequence number, width, height, delay
    [StructLayout(LayoutKind.Sequential, Size = 36)]
    [NativeCppClass]
    internal struct ContactPoint
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct SBSDKFacade
    {
        internal enum SerialProtocol2FormatTag
        {
        }
    }

    // Built on a facade, which it holds first.
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct SBSerialProtocol2StreamReplayer
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct SBSerialProtocol2StreamGenerator
    {
    }

    // vector<unsigned char> of the packet, then its state; byte 17 ends a packet
    [StructLayout(LayoutKind.Sequential, Size = 20)]
    [NativeCppClass]
    internal struct SBSerialProtocol2StreamGeneratorImpl
    {
    }
}

namespace SMARTBoardTouchInjector.Managed
{
    // The injector's gcroot first, its SDK facade at offset 24.
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct TouchInjectorNativeBridge
    {
    }

    // The replayer first.
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct SBSerialProtocol2StreamReplayerNativeBridge
    {
    }
}
