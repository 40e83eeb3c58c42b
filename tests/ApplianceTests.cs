/*
 * Checks the dispatching helpers' threading rules and the null-tolerant event-raising extension.
 */
using System;
using System.Threading;
using Appliance.Dispatching;
using Appliance.Events;
using Appliance.Threading;
using Xunit;

public class ApplianceTests
{
    [Fact]
    public void ThreadContextRunsInlineOnTheDispatchersThreadAndElsewhereOnTheBackground()
    {
        var context = new ThreadContextFactory().Create(new DispatcherFactory().Create());
        var here = Thread.CurrentThread.ManagedThreadId;
        int begun = 0, invoked = 0, background = 0;
        var done = new ManualResetEvent(false);

        // begun is asserted without any wait, so BeginInvokeOnUiThread must run the action inline
        // when called on the dispatcher's own thread.
        context.BeginInvokeOnUiThread(() => begun = Thread.CurrentThread.ManagedThreadId);
        context.InvokeOnUiThread(() => invoked = Thread.CurrentThread.ManagedThreadId);
        // The background action signals done, which gives it up to five seconds to run on another
        // thread.
        context.BeginInvokeOnBackgroundThread(() => { background = Thread.CurrentThread.ManagedThreadId; done.Set(); });

        Assert.Equal(here, begun);
        Assert.Equal(here, invoked);
        Assert.True(done.WaitOne(5000));
        Assert.NotEqual(here, background);
    }

    [Fact]
    public void RaiseEventCallsTheHandlerAndIgnoresNone()
    {
        object seen = null;
        EventHandler handler = (sender, args) => seen = sender;
        EventHandler<UnhandledExceptionEventArgs> none = null;

        handler.RaiseEvent(this, EventArgs.Empty);
        // A null delegate called with null arguments must not throw.
        none.RaiseEvent(this, null);

        Assert.Same(this, seen);
    }
}
