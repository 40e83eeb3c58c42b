/*
 * Owns a touch injector bridge in unmanaged memory; Dispose releases it and clears the pointer,
 * and op_MemberSelection returns that raw pointer, null after disposal.
 */
using System;
using System.Runtime.InteropServices;
using SMARTBoardTouchInjector.Managed;

namespace ManagedInterop;

// Handle of the touch injector's native bridge.
internal class TouchInjectorBridgeHandle : IDisposable
{
  private unsafe TouchInjectorNativeBridge* _ptr;

  public unsafe TouchInjectorBridgeHandle(TouchInjectorNativeBridge* ptr)
  {
    this._ptr = ptr;
  }

  public static unsafe TouchInjectorNativeBridge* op_MemberSelection(TouchInjectorBridgeHandle handle)
  {
    return handle._ptr;
  }

  // Deletes the bridge, freeing the gcroot of its injector.
  protected virtual unsafe void Dispose(bool disposing)
  {
    if (this._ptr != null)
    {
      // The bridge begins with its injector's handle, so the same address is released as an
      // InjectorHandle first, while the block is still allocated; FreeHGlobal then frees the
      // block.
      Module1.FreeInjectorHandle((InjectorHandle*) this._ptr);
      Marshal.FreeHGlobal((IntPtr) this._ptr);
      this._ptr = null;
    }
  }

  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }
}
