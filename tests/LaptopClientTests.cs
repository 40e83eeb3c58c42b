/*
 * Runs a LaptopClient against a real in-process SharingServer on a free loopback port and checks
 * connect, share, stop, disconnect and reconnect behaviour. Most tests stop the client's polling
 * thread and drive polling by hand with RunPollingLoopOnce, so each server change is seen at a
 * known step. The server's Execute commands play the board's side, and List shows which clients
 * the server holds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ApplianceServer;
using LaptopClient;
using LaptopClient.Interfaces;
using LaptopClient.Tests;
using Xunit;

public class LaptopClientTests : IDisposable
{
    private const string Password = "room password";

    /// <summary>
    /// Records monitor callbacks in order. The lock matters because a polling thread can call in
    /// while a test reads the list.
    /// </summary>
    private class RecordingMonitor : ICommClientPerformanceMonitor
    {
        public readonly List<string> Calls = new List<string>();
        public void Reset() { lock (Calls) Calls.Add("reset"); }
        public void GetClientStatusBegin() { lock (Calls) Calls.Add("begin"); }
        public void GetClientStatusEnd(bool success, TimeSpan serverProcessingTime)
        {
            lock (Calls) Calls.Add("end " + success);
        }
    }

    private readonly string _url;
    private SharingServer _server;

    public LaptopClientTests()
    {
        // Binding port 0 lets the OS pick a free port, which is then released for the server to
        // take.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        _url = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        // The server reports 1920 by 1080 as the board resolution that Connect returns.
        _server = new SharingServer(_url, Password, 1920, 1080);
        _server.Start();
    }

    public void Dispose()
    {
        _server.Stop();
    }

    private static ConnectStatus Connect(ILaptopClient client, string password, out Tuple<int, int> resolution)
    {
        return client.Connect("Tester", password, new Bitmap(4, 4), out resolution);
    }

    // A client whose polling passes the test runs one at a time, with the polling period that the
    // public constructor sets (the spy's thread is started and stopped for that), connected.
    private LaptopClientSpy Connected(ICommClientPerformanceMonitor monitor = null, string url = null)
    {
        var rest = new RestClient(url ?? _url);
        if (monitor != null)
            rest.Hookup(monitor);
        var spy = LaptopClientSpy.Construct(rest);
        spy.StartPollingThread(1000);
        spy.StopPollingThread();
        Tuple<int, int> resolution;
        Assert.Equal(ConnectStatus.Success, Connect(spy.LaptopClient, Password, out resolution));
        return spy;
    }

    /// <summary>
    /// Single throws unless exactly one client is registered, so every use also asserts that.
    /// </summary>
    private ClientInfo Board
    {
        get { return _server.List().Single(); }
    }

    [Fact]
    public void ConnectGetsTheBoardsResolution()
    {
        var spy = LaptopClientSpy.Construct(new RestClient(_url));
        Tuple<int, int> resolution;

        Assert.Equal(ConnectStatus.Success, Connect(spy.LaptopClient, Password, out resolution));
        Assert.Equal(Tuple.Create(1920, 1080), resolution);
        Assert.Equal("Tester", Board.Name);
        Assert.True(Board.PictureSize > 0);
    }

    [Fact]
    public void ConnectReportsABadPasswordAndAMissingServer()
    {
        var client = LaptopClientSpy.Construct(new RestClient(_url)).LaptopClient;
        Tuple<int, int> resolution;
        Assert.Equal(ConnectStatus.BadPassword, Connect(client, "wrong", out resolution));
        // A rejected password registers no client.
        Assert.Empty(_server.List());

        _server.Stop();
        client = LaptopClientSpy.Construct(new RestClient(_url)).LaptopClient;
        Assert.Equal(ConnectStatus.Failure, Connect(client, Password, out resolution));
        // With no server running, Connect fails and the resolution comes back as -1 by -1.
        Assert.Equal(Tuple.Create(-1, -1), resolution);
        // Restarted because Dispose stops the server.
        _server.Start();
    }

    [Fact]
    public void ShareThenTheBoardsAcceptRepliesWithTheViewerInvitation()
    {
        var spy = Connected();
        var replies = new List<string>();
        spy.LaptopClient.ReplyClientShareEvent += (s, e) => replies.Add(e.ViewerInvitation);

        spy.LaptopClient.Share("sharer", Tuple.Create(800, 600));
        Assert.True(Board.IsSharing);
        Assert.Equal(800, Board.Invite.ClientXRes);
        // The board has not accepted yet, so this poll raises no reply.
        spy.RunPollingLoopOnce();
        Assert.Empty(replies);

        // The accept command names the board's Id and the viewer invitation that the next poll
        // delivers; afterwards the board holds no invitation.
        Assert.Equal("ok", _server.Execute("accept " + Board.Id + " viewer-1"));
        spy.RunPollingLoopOnce();

        Assert.Equal(new[] { "viewer-1" }, replies);
        Assert.Null(Board.Invite);
    }

    [Fact]
    public void TheBoardsShareAndStopRaiseRemoteShareAndCancelled()
    {
        var spy = Connected();
        int shares = 0, cancels = 0;
        spy.LaptopClient.RemoteClientShare += (s, e) => shares++;
        spy.LaptopClient.RemoteClientShareCancelled += (s, e) => cancels++;

        // A share started by the board raises RemoteClientShare on the next poll.
        _server.Execute("share " + Board.Id);
        spy.RunPollingLoopOnce();
        Assert.Equal(1, shares);

        spy.LaptopClient.Share("sharer", Tuple.Create(800, 600));
        spy.RunPollingLoopOnce();
        _server.Execute("accept " + Board.Id + " viewer");
        spy.RunPollingLoopOnce();
        // Accepting the client's own share raises no cancellation.
        Assert.Equal(0, cancels);

        _server.Execute("stop " + Board.Id);
        spy.RunPollingLoopOnce();
        Assert.Equal(1, cancels);
        // Stopping raises exactly one cancellation and no further share event.
        Assert.Equal(1, shares);
        Assert.False(Board.IsSharing);
    }

    [Fact]
    public void ShareWorksWithABaseAddressWithoutTrailingSlash()
    {
        // Without the trailing slash, request paths must still be joined correctly for Share to
        // reach the server.
        var spy = Connected(url: _url.TrimEnd('/'));

        spy.LaptopClient.Share("sharer", Tuple.Create(800, 600));

        Assert.True(Board.IsSharing);
    }

    [Fact]
    public void AFailedShareLeavesStatusPollingRunning()
    {
        var monitor = new RecordingMonitor();
        var rest = new RestClient(_url);
        rest.Hookup(monitor);
        var spy = LaptopClientSpy.Construct(rest);
        // Here the polling thread keeps running instead of being stopped, so its recovery can be
        // watched.
        spy.StartPollingThread(50);
        try
        {
            Tuple<int, int> resolution;
            Assert.Equal(ConnectStatus.Success, Connect(spy.LaptopClient, Password, out resolution));
            _server.Stop();
            // Share runs while the server is down, so it fails.
            spy.LaptopClient.Share("sharer", Tuple.Create(800, 600));
            _server.Start();
            // Cleared under the lock because the polling thread may be adding calls. The loop then
            // waits up to about five seconds for a successful query made after the restart.
            lock (monitor.Calls) monitor.Calls.Clear();
            for (int i = 0; i < 50 && !monitor.Calls.Contains("end True"); i++)
                Thread.Sleep(100);
            Assert.Contains("end True", monitor.Calls);
        }
        finally
        {
            spy.StopPollingThread();
        }
    }

    [Fact]
    public void StopShareClearsTheFlagAndTheInvitation()
    {
        var spy = Connected();
        spy.LaptopClient.Share("sharer", Tuple.Create(800, 600));
        Assert.True(Board.IsSharing);

        spy.LaptopClient.StopShare();

        Assert.False(Board.IsSharing);
        Assert.Null(Board.Invite);
    }

    [Fact]
    public void DisconnectRemovesTheClient()
    {
        var spy = Connected();

        spy.LaptopClient.Disconnect();

        Assert.Empty(_server.List());
    }

    [Fact]
    public void RemoteDisconnectReportsReconnectingConnectedAndReconnectFail()
    {
        var spy = Connected();
        var states = new List<ReconnectState>();
        spy.LaptopClient.RemoteClientDisconnect += (s, e) => states.Add(e.ReconnectStatus);
        spy.RunPollingLoopOnce();
        // While the server answers, a poll reports no disconnect.
        Assert.Empty(states);

        _server.Stop();
        spy.RunPollingLoopOnce();
        _server.Start();
        spy.RunPollingLoopOnce();
        // Losing the server gives Reconnecting, and the first poll after it is back gives
        // Connected.
        Assert.Equal(new[] { ReconnectState.Reconnecting, ReconnectState.Connected }, states.ToArray());

        _server.Execute("drop " + Board.Id);
        spy.RunPollingLoopOnce();
        spy.RunPollingLoopOnce();
        // After the board drops the client, two polls add only ReconnectFail, with no further
        // Reconnecting.
        Assert.Equal(new[] { ReconnectState.Reconnecting, ReconnectState.Connected, ReconnectState.ReconnectFail }, states.ToArray());
    }

    [Fact]
    public void PerformanceMonitorSeesEachStatusQuery()
    {
        var monitor = new RecordingMonitor();
        var spy = Connected(monitor);

        spy.RunPollingLoopOnce();
        _server.Stop();
        spy.RunPollingLoopOnce();
        spy.LaptopClient.Disconnect();
        _server.Start();

        // The list must match exactly: nothing before the first hand-driven poll reaches the
        // monitor, a failed query ends with False, and Disconnect resets it.
        Assert.Equal(new[] { "begin", "end True", "begin", "end False", "reset" }, monitor.Calls);
    }

    [Fact]
    public void FactoryClientConnectsOnPort80AndPolls()
    {
        // A second server listens on port 80 because the factory's client is created from a bare
        // host name and the test expects it to connect there.
        var server = new SharingServer("http://localhost:80/", Password, 640, 480);
        server.Start();
        var monitor = new RecordingMonitor();
        var client = new LaptopClientFactory { PerformanceMonitor = monitor }.Create("localhost");
        try
        {
            Tuple<int, int> resolution;
            Assert.Equal(ConnectStatus.Success, Connect(client, Password, out resolution));
            Assert.Equal(Tuple.Create(640, 480), resolution);
            // There are no hand-driven polls here: the factory's client polls on its own, and the
            // loop waits up to about five seconds for a successful query.
            for (int i = 0; i < 50 && !monitor.Calls.Contains("end True"); i++)
                Thread.Sleep(100);
            Assert.Contains("end True", monitor.Calls);

            client.Disconnect();
            Assert.Empty(server.List());
        }
        finally
        {
            // Terminate runs in finally so that the client and the port-80 server are shut down
            // even when an assertion fails.
            client.Terminate();
            server.Stop();
        }
    }
}
