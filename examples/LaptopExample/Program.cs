// The board's touch injector on the stand-in board layer, then a laptop program's use of
// LaptopClient: connect to the board, share, stop sharing, disconnect.
using System;
using System.Drawing;
using System.Threading;
using AplLogger;
using LaptopClient;
using LaptopClient.Interfaces;
using SMARTBoardTouchInjector.Managed;
using SMARTBoardTouchInjector.Native;

namespace LaptopExample
{
    /// <summary>
    /// Prints each monitor callback; GetClientStatusEnd also signals Queried, so Main can wait for
    /// a status query to finish.
    /// </summary>
    internal class PrintingMonitor : ICommClientPerformanceMonitor
    {
        /// <summary>
        /// AutoResetEvent: each Set releases one WaitOne and then resets, but if a query ended
        /// before Main waits, the event is still set and that wait returns at once.
        /// </summary>
        public readonly AutoResetEvent Queried = new AutoResetEvent(false);

        public void Reset() { Console.WriteLine("monitor: reset"); }
        public void GetClientStatusBegin() { Console.WriteLine("monitor: status query begins"); }
        public void GetClientStatusEnd(bool success, TimeSpan serverProcessingTime)
        {
            // The server time is printed in milliseconds, so 0.25 s prints as 250.
            Console.WriteLine("monitor: status query ends, success={0}, server time {1} ms", success, serverProcessingTime.TotalMilliseconds);
            Queried.Set();
        }
    }

    public static class Program
    {
        private static unsafe void RunTouchInjector()
        {
            // Nested usings dispose in reverse order at the end of the block: the replayer first,
            // then the injector it was built on.
            using (var injector = new TouchInjector())
            using (var replayer = new SBSerialProtocol2StreamReplayer(injector))
            {
                // The facade pointer is used up to after CloseBoard below, all before the injector
                // is disposed.
                var board = injector.GetSBSDKFacade();
                injector.OnToolChange += (s, e) => Console.WriteLine("tool change: board {0}, tool {1}", e.GetBoardID(), e.GetTool());
                // The handler above is added first so it is in place when this report is raised.
                NativeBoard.ReportToolChange(board, 1, "<tool type=\"pen\" colour=\"red\"/>");

                // Each call is followed by a read of the replayer state kept in the facade, so the
                // four lines show the state after start, suspend, resume and stop in turn.
                replayer.Start();
                Console.WriteLine("replayer: " + NativeBoard.GetReplayerState(board));
                replayer.Suspend();
                Console.WriteLine("replayer: " + NativeBoard.GetReplayerState(board));
                replayer.Resume();
                Console.WriteLine("replayer: " + NativeBoard.GetReplayerState(board));
                replayer.Stop();
                Console.WriteLine("replayer: " + NativeBoard.GetReplayerState(board));

                injector.CloseBoard();
                // IsClosed reads the facade after CloseBoard, while the injector still owns it.
                Console.WriteLine("board closed: " + NativeBoard.IsClosed(board));
            }
            Console.WriteLine("touch injector and replayer disposed");
        }

        // LaptopExample <log-file> <room-password> [board host, default localhost]
        public static int Main(string[] args)
        {
            // The log file and room password are required; fewer than two arguments print the
            // usage and return 2, apart from 1 for a failed connect.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: LaptopExample <log-file> <room-password> [board-host]");
                return 2;
            }
            // The injector demonstration ignores the arguments and disposes everything before the
            // client part starts.
            RunTouchInjector();

            ApplianceLogger.UseFileLog(args[0]);
            var monitor = new PrintingMonitor();
            var factory = new LaptopClientFactory { PerformanceMonitor = monitor };
            // An optional third argument is the board host: with two arguments the client connects
            // to localhost, with "log.txt pw board1" to board1.
            var client = factory.Create(args.Length > 2 ? args[2] : "localhost");
            // ManualResetEvent stays set once the viewer invitation arrives, so the later wait
            // succeeds even if the reply came before it.
            var replied = new ManualResetEvent(false);
            // All handlers are attached before Connect, so none of these events can arrive without
            // a handler.
            client.ReplyClientShareEvent += (s, e) => { Console.WriteLine("viewer invitation: " + e.ViewerInvitation); replied.Set(); };
            client.RemoteClientShare += (s, e) => Console.WriteLine("the board shares this laptop");
            client.RemoteClientShareCancelled += (s, e) => Console.WriteLine("the board cancelled sharing");
            client.RemoteClientDisconnect += (s, e) => Console.WriteLine("remote disconnect: " + e.ReconnectStatus);

            try
            {
                Tuple<int, int> resolution;
                var status = client.Connect("Example laptop", args[1], new Bitmap(16, 16), out resolution);
                Console.WriteLine("connect: {0}, board resolution {1}x{2}", status, resolution.Item1, resolution.Item2);
                // Any status but Success returns 1, and the finally still terminates the client.
                if (status != ConnectStatus.Success)
                    return 1;

                // Share between two status queries: a query that overlaps Share can read the flag
                // from before it and take the new share as cancelled by the board.
                monitor.Queried.WaitOne(TimeSpan.FromSeconds(5));
                // The result of the 5 s wait is ignored, so after a timeout the pause and Share
                // still run.
                Thread.Sleep(300);
                // Sends the invitation together with the laptop's 1280x800 size.
                client.Share("sharer-invitation", Tuple.Create(1280, 800));
                Console.WriteLine("shared an invitation; waiting up to 60 s for the board to accept it");
                // If no invitation arrives within 60 s, the program still stops sharing,
                // disconnects and returns 0.
                if (!replied.WaitOne(TimeSpan.FromSeconds(60)))
                    Console.WriteLine("no viewer invitation came");

                client.StopShare();
                client.Disconnect();
                Console.WriteLine("disconnected");
                return 0;
            }
            finally
            {
                // Runs on every way out of the try, including the return 1 and any exception; the
                // usage exit returns before a client exists.
                client.Terminate();
            }
        }
    }
}
