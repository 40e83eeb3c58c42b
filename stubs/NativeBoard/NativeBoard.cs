// Stand-in for the touch injector's native board layer (the board's SDK and the serial-protocol
// replayer are native code talking to a device this machine lacks). Compiled into the module's
// assembly: Module1's replayer calls (StartReplayer, StopReplayer, SuspendReplayer, ResumeReplayer) and
// CloseFacade keep their state in the facade's memory, where NativeBoard reads it; NativeBoard can also
// report a tool change as the board would. The replay protocol itself is not here.
using SMARTBoardTouchInjector.Managed;
using SBSerialProtocol2StreamReplayer = SMARTBoardTouchInjector.Native.SBSerialProtocol2StreamReplayer;
using SMARTBoardTouchInjector.Native;

internal partial class Module1
{
    internal static unsafe void StartReplayer(SBSerialProtocol2StreamReplayer* replayer)
    {
        NativeBoard.SetReplayerState(replayer, NativeBoard.ReplayerState.Started);
    }

    internal static unsafe void StopReplayer(SBSerialProtocol2StreamReplayer* replayer)
    {
        NativeBoard.SetReplayerState(replayer, NativeBoard.ReplayerState.Stopped);
    }

    internal static unsafe void SuspendReplayer(SBSerialProtocol2StreamReplayer* replayer)
    {
        NativeBoard.SetReplayerState(replayer, NativeBoard.ReplayerState.Suspended);
    }

    internal static unsafe void ResumeReplayer(SBSerialProtocol2StreamReplayer* replayer)
    {
        NativeBoard.SetReplayerState(replayer, NativeBoard.ReplayerState.Resumed);
    }

    internal static unsafe void CloseFacade(SBSDKFacade* facade)
    {
        *(int*)facade = 1;
    }
}

namespace SMARTBoardTouchInjector.Native
{
    // The facade holds: closed flag at 0, its replayer's state at 4. A replayer holds its facade first.
    public static class NativeBoard
    {
        public enum ReplayerState
        {
            None = 0,
            Started,
            Stopped,
            Suspended,
            Resumed,
        }

        internal static unsafe void SetReplayerState(SBSerialProtocol2StreamReplayer* replayer, ReplayerState state)
        {
            SBSDKFacade* facade = *(SBSDKFacade**)replayer;
            *(int*)((nint)facade + 4) = (int)state;
        }

        public static unsafe ReplayerState GetReplayerState(SBSDKFacade* facade)
        {
            return (ReplayerState)(*(int*)((nint)facade + 4));
        }

        public static unsafe bool IsClosed(SBSDKFacade* facade)
        {
            return *(int*)facade != 0;
        }

        // The board reports a tool change to the listener bridge that holds the facade, which hands it
        // to its injector through the bridge's gcroot.
        public static unsafe void ReportToolChange(SBSDKFacade* facade, int boardId, string toolXML)
        {
            var bridge = (TouchInjectorNativeBridge*)((nint)facade - 24);
            Module1.GetInjectorHandleTarget((InjectorHandle*)bridge).RaiseToolChangeEvent(boardId, toolXML);
        }
    }
}
