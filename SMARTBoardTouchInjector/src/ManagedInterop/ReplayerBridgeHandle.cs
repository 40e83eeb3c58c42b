/*
 * Owns a replayer bridge in unmanaged memory and frees it with Marshal.FreeHGlobal on Dispose, so
 * the pointer given must come from AllocHGlobal; op_MemberSelection returns the raw pointer, null
 * after disposal.
 */
using System;
using System.Runtime.InteropServices;
using SMARTBoardTouchInjector.Managed;

namespace ManagedInterop;

// Handle of the replayer's native bridge.
internal class ReplayerBridgeHandle : IDisposable
{
  private unsafe SBSerialProtocol2StreamReplayerNativeBridge* _ptr;

  public unsafe ReplayerBridgeHandle(SBSerialProtocol2StreamReplayerNativeBridge* ptr)
  {
    this._ptr = ptr;
  }

  public static unsafe SBSerialProtocol2StreamReplayerNativeBridge* op_MemberSelection(ReplayerBridgeHandle handle)
  {
    return handle._ptr;
  }

  // Deletes the bridge.
  protected virtual unsafe void Dispose(bool disposing)
  {
    // Clearing the pointer after the free makes any later Dispose do nothing.
    if (this._ptr != null)
    {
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
