/*
 * Drives the managed TouchInjector and replayer through NativeBoard's test hooks, which act on the
 * SBSDK facade each injector exposes. It checks that tool changes, replayer commands and board
 * closing pass between the two sides.
 */
using System.Collections.Generic;
using SMARTBoardTouchInjector.Managed;
using SMARTBoardTouchInjector.Native;
using Xunit;

public unsafe class TouchInjectorTests
{
    [Fact]
    public void ABoardsToolChangeReachesEverySubscriber()
    {
        var injector = new TouchInjector();
        var seen = new List<string>();
        // The first handler also checks that the sender is the injector itself.
        injector.OnToolChange += (s, e) => seen.Add((s == injector) + " " + e.GetBoardID() + " " + e.GetTool());
        injector.OnToolChange += (s, e) => seen.Add("second " + e.GetTool());

        NativeBoard.ReportToolChange(injector.GetSBSDKFacade(), 3, "<tool>pen</tool>");

        // Both subscribers see the event, in subscription order.
        Assert.Equal(new[] { "True 3 <tool>pen</tool>", "second <tool>pen</tool>" }, seen);
        // A tool change sent to an injector with no subscribers must not throw.
        NativeBoard.ReportToolChange(new TouchInjector().GetSBSDKFacade(), 1, "eraser");
    }

    [Fact]
    public void TheReplayersCallsReachTheNativeReplayerAndBothReleaseTheirBridges()
    {
        var injector = new TouchInjector();
        var replayer = new SBSerialProtocol2StreamReplayer(injector);
        var facade = injector.GetSBSDKFacade();
        // The state is recorded before Start and after each call, so every step must show its own
        // state.
        var states = new List<NativeBoard.ReplayerState> { NativeBoard.GetReplayerState(facade) };

        replayer.Start();
        states.Add(NativeBoard.GetReplayerState(facade));
        replayer.Suspend();
        states.Add(NativeBoard.GetReplayerState(facade));
        replayer.Resume();
        states.Add(NativeBoard.GetReplayerState(facade));
        replayer.Stop();
        states.Add(NativeBoard.GetReplayerState(facade));

        Assert.Equal(new[] { NativeBoard.ReplayerState.None, NativeBoard.ReplayerState.Started, NativeBoard.ReplayerState.Suspended, NativeBoard.ReplayerState.Resumed, NativeBoard.ReplayerState.Stopped }, states.ToArray());
        replayer.Dispose();
        injector.Dispose();
    }

    [Fact]
    public void CloseBoardClosesTheFacade()
    {
        var injector = new TouchInjector();
        Assert.False(NativeBoard.IsClosed(injector.GetSBSDKFacade()));

        injector.CloseBoard();

        Assert.True(NativeBoard.IsClosed(injector.GetSBSDKFacade()));
    }
}
