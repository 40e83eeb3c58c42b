/*
 * Managed face of a native touch injector. The constructor zeroes a bridge block, registers this
 * object in a handle at its start, and wraps the block. The SDK facade sits 24 bytes into the same
 * block, which CloseBoard and GetSBSDKFacade reach by pointer arithmetic. RaiseToolChangeEvent
 * turns a board ID and tool XML into event args for OnToolChange subscribers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SMARTBoardTouchInjector.Managed;

public class TouchInjector : ITouchInjector, IDisposable
{
  private EventHandler<ToolChangeEventArgs> _onToolChange;
  private ITouchInjectorProvider _provider;
  private readonly ManagedInterop.TouchInjectorBridgeHandle _nativeBridge;

  // Creates the native bridge: the injector in its gcroot, the SDK facade at offset 24.
  public unsafe TouchInjector()
  {
    TouchInjectorNativeBridge* bridge = (TouchInjectorNativeBridge*) Marshal.AllocHGlobal(sizeof (TouchInjectorNativeBridge));
    *bridge = default (TouchInjectorNativeBridge);
    // The handle is allocated at the bridge's own address, letting native code call back into this
    // instance.
    Module1.SetInjectorHandleTarget(Module1.AllocInjectorHandle((InjectorHandle*) bridge), this);
    this._nativeBridge = new ManagedInterop.TouchInjectorBridgeHandle(bridge);
  }

  public event EventHandler<ToolChangeEventArgs> OnToolChange
  {
    // Combine and Remove are read-modify-write steps, so the instance lock keeps concurrent
    // subscribes from losing a delegate.
    [MethodImpl(MethodImplOptions.Synchronized)]
    add
    {
      this._onToolChange = (EventHandler<ToolChangeEventArgs>) Delegate.Combine(this._onToolChange, value);
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove
    {
      this._onToolChange = (EventHandler<ToolChangeEventArgs>) Delegate.Remove(this._onToolChange, value);
    }
  }

  protected void raise_OnToolChange(object sender, ToolChangeEventArgs args)
  {
    // Copying the field to a local means a handler removed on another thread can't turn the call
    // into a null invoke.
    EventHandler<ToolChangeEventArgs> eventHandler = this._onToolChange;
    if (eventHandler == null)
      return;
    eventHandler(sender, args);
  }

  public unsafe void CloseBoard()
  {
    Module1.CloseFacade((Native.SBSDKFacade*) ((nint) ManagedInterop.TouchInjectorBridgeHandle.op_MemberSelection(this._nativeBridge) + 24));
  }

  /// <summary>
  /// It is virtual, so a subclass may supply another facade; a replayer stores whatever this
  /// returns.
  /// </summary>
  public virtual unsafe Native.SBSDKFacade* GetSBSDKFacade()
  {
    return (Native.SBSDKFacade*) ((nint) ManagedInterop.TouchInjectorBridgeHandle.op_MemberSelection(this._nativeBridge) + 24);
  }

  public void RaiseToolChangeEvent(int iBoardID, string toolXML)
  {
    // The args are built even when no handler is subscribed, and the sender passed is always this
    // injector.
    ToolChangeEventArgs args = new ToolChangeEventArgs(iBoardID, toolXML);
    EventHandler<ToolChangeEventArgs> eventHandler = this._onToolChange;
    if (eventHandler == null)
      return;
    eventHandler(this, args);
  }

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    // The bridge is released only on the explicit Dispose path.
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
