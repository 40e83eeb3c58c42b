// Module1's other part: the module's globals and the functions its start-up, containers and packet
// generator call. Native code of the module and of the C runtime is declared as in Module1.cs.
internal partial class Module1
{
    /// <summary>
    /// These start-up flags start false, and domainCount and __exit_list_size start at zero.
    /// </summary>
    internal static bool defaultDomainInitializedPerProcess;
    internal static bool defaultDomainEntered;
    internal static bool defaultDomainInitializedNative;
    internal static int domainCount;
    internal static bool defaultDomainStartedNative;
    internal static uint __exit_list_size;
    /// <summary>
    /// Pointers to slots of a table of parameterless function pointers; both start null.
    /// </summary>
    internal static unsafe delegate*<void>* __onexitbegin_m;
    internal static unsafe delegate*<void>* __onexitend_m;
    /// <summary>
    /// Both reason fields start at uint.MaxValue, not at the zero default the other fields here
    /// have.
    /// </summary>
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    /// <summary>
    /// Starts at __uninitialized, the enum's zero value.
    /// </summary>
    internal static __enative_startup_state __native_startup_state;

    /// <summary>
    /// Unmanaged with no body sends the call into this module's native code; PreserveSig keeps the
    /// signature exactly as declared, and SuppressUnmanagedCodeSecurity skips the runtime's
    /// unmanaged-code permission check on each call. The declarations below follow the same
    /// pattern.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SMARTBoardTouchInjector.Native.ContactPoint* UninitializedMove(SMARTBoardTouchInjector.Native.ContactPoint* _First, SMARTBoardTouchInjector.Native.ContactPoint* _Last, SMARTBoardTouchInjector.Native.ContactPoint* _Dest, std.ContactPointAllocator* allocator, int valueType, std._Nonscalar_ptr_iterator_tag tag);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void gg(SMARTBoardTouchInjector.Native.SBSerialProtocol2StreamGeneratorImpl* impl);

    /// <summary>
    /// count is a uint, so an int of -1 cast to it arrives as 4294967295.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReserveBytes(std.ByteVector* vector, uint count);

    /// <summary>
    /// U1 marshals the result as one native byte, zero for false and nonzero for true, instead of
    /// the default four-byte Win32 BOOL.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool HasPerProcess();

    /// <summary>
    /// Same one-byte return as HasPerProcess.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool HasNative();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void InitializeDefaultDomain();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void InitializeCore(CrtImplementationDetails.LanguageSupport* support);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void UninitializeDefaultDomain();

    /// <summary>
    /// Unlike the module's own functions, this one is imported by name from MSVCR100.dll with the
    /// cdecl convention; SetLastError has the runtime save the thread's last Win32 error after the
    /// call, readable through Marshal.GetLastWin32Error.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _exit_callback();

    /// <summary>
    /// Declared as the module's native code, not imported from MSVCR100.dll like the callback
    /// above.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _app_exit_callback();

    // The lock object lives behind lockHandle, a GCHandle.
    [System.Security.SecurityCritical]
    internal static unsafe void AllocLockHandle(object value)
    {
        // GCHandle.Alloc makes a normal handle that keeps value alive until FreeLockHandle, and
        // ToIntPtr turns it into the pointer kept in lockHandle; a second call overwrites
        // lockHandle and leaves the earlier handle allocated.
        lockHandle = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(value)).ToPointer();
    }

    [System.Security.SecurityCritical]
    internal static object GetLockObject()
    {
        // GetLockHandle gives the handle boxed as a ValueType, and null is taken as no handle; the
        // box is unboxed to GCHandle before use.
        System.ValueType handle = GetLockHandle();
        // Target is the object given to AllocLockHandle; with no handle the result is null.
        return handle == null ? null : ((System.Runtime.InteropServices.GCHandle)handle).Target;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void FreeLockHandle()
    {
        System.ValueType handle = GetLockHandle();
        // When GetLockHandle gives null, nothing is freed and lockHandle is left as it is.
        if (handle != null)
        {
            ((System.Runtime.InteropServices.GCHandle)handle).Free();
            // Cleared after Free so the released handle's pointer is not turned into a GCHandle
            // again.
            lockHandle = null;
        }
    }
}
