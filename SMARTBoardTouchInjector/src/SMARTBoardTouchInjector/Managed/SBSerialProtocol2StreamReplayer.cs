/*
 * Drives a native stream replayer from managed code. The constructor allocates an unmanaged bridge
 * block, stores the injector's SDK facade pointer at its start, and hands the block to a handle.
 * Start, Stop, Suspend and Resume each read the native pointer from that handle and pass it to the
 * matching Module1 function. Disposing with true releases the handle.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SMARTBoardTouchInjector.Managed;

public class SBSerialProtocol2StreamReplayer : IDisposable
{
  private readonly ManagedInterop.ReplayerBridgeHandle _nativeBridge;

  // Creates the native bridge, its replayer built on the injector's SDK facade.
  public unsafe SBSerialProtocol2StreamReplayer(TouchInjector injector)
  {
    // Only the pointer at offset zero is set here. With the base GetSBSDKFacade, it points into
    // the injector's own bridge block.
    SBSerialProtocol2StreamReplayerNativeBridge* bridge = (SBSerialProtocol2StreamReplayerNativeBridge*) Marshal.AllocHGlobal(sizeof (SBSerialProtocol2StreamReplayerNativeBridge));
    *(Native.SBSDKFacade**) bridge = injector.GetSBSDKFacade();
    this._nativeBridge = new ManagedInterop.ReplayerBridgeHandle(bridge);
  }

  public unsafe void Start()
  {
    // The bridge pointer is used directly as the native replayer, so the replayer must begin at
    // the bridge's address.
    Module1.StartReplayer((Native.SBSerialProtocol2StreamReplayer*) ManagedInterop.ReplayerBridgeHandle.op_MemberSelection(this._nativeBridge));
  }

  public unsafe void Stop()
  {
    Module1.StopReplayer((Native.SBSerialProtocol2StreamReplayer*) ManagedInterop.ReplayerBridgeHandle.op_MemberSelection(this._nativeBridge));
  }

  public unsafe void Suspend()
  {
    Module1.SuspendReplayer((Native.SBSerialProtocol2StreamReplayer*) ManagedInterop.ReplayerBridgeHandle.op_MemberSelection(this._nativeBridge));
  }

  public unsafe void Resume()
  {
    Module1.ResumeReplayer((Native.SBSerialProtocol2StreamReplayer*) ManagedInterop.ReplayerBridgeHandle.op_MemberSelection(this._nativeBridge));
  }

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    // When disposing is false, nothing is released here.
    if (disposing)
    {
      this._nativeBridge.Dispose();
    }
  }

  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }
}
