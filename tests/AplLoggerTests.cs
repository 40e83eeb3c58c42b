/*
 * Exercises ApplianceLogger's static back ends (CSV file, event log, trace listeners) and the
 * per-instance ComApplianceLogger through their public calls, then reads back what each wrote. The
 * constructor gives each test a fresh temp folder. Dispose points the static logger back at the
 * debug back end and then deletes that folder. In every CSV read, row 0 is the header, so logged
 * entries start at row 1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AplLogger;
using Xunit;

// ApplianceLogger's back end is static and LaptopClient logs through it: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AplLoggerTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test writes into its own uniquely named
    /// folder.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    public AplLoggerTests()
    {
        Directory.CreateDirectory(_dir);
    }

    public void Dispose()
    {
        // Switched away from the file back end first, so no later static log call targets the
        // folder deleted next.
        ApplianceLogger.UseDebugLogger();
        Directory.Delete(_dir, true);
    }

    private string[] Rows(string path)
    {
        return File.ReadAllLines(path);
    }

    [Fact]
    public void FileLogWritesCsvRowsWithSeverityAndFoldedLineBreaks()
    {
        var path = Path.Combine(_dir, "log.csv");
        ApplianceLogger.UseFileLog(path);
        ApplianceLogger.LogMessage("plain\r\nsecond line");
        ApplianceLogger.LogMessage(EntryType.Warning, "formatted {0} {1}", 1, "two");
        ApplianceLogger.LogMessage(EntryType.Trace, "traced");
        ApplianceLogger.LogException(new InvalidOperationException("boom"));
        ApplianceLogger.LogMessage(EntryType.Error, "bad {0", 1);

        var rows = Rows(path);
        Assert.Equal("date(d/M/y H:m:s), user, program, severity, message", rows[0]);
        // A header plus five entries: the CRLF inside the first message must not split its row.
        Assert.Equal(6, rows.Length);
        // The expected text holds a literal backslash and n, so the CRLF is folded into that
        // two-character escape.
        Assert.EndsWith(",Information,\"plain\\nsecond line\"", rows[1]);
        Assert.EndsWith(",Warning,\"formatted 1 two\"", rows[2]);
        Assert.EndsWith(",Trace,\"traced\"", rows[3]);
        Assert.Contains(",Exception,\"System.InvalidOperationException: boom", rows[4]);
        // A format string missing its closing brace does not throw; it is logged as an Exception
        // row with a prefix.
        Assert.EndsWith(",Exception,\"Invalid format for LogMessage - bad {0\"", rows[5]);
        // The user column is checked at a fixed offset of 25 characters, so any change to the
        // width of the date column breaks this check.
        Assert.StartsWith(Environment.UserName + ",", rows[1].Substring(25));
    }

    [Fact]
    public void FileLogRollsOverPastHalfAMegabyteAndRemoveLogDeletesBoth()
    {
        var path = Path.Combine(_dir, "log.csv");
        ApplianceLogger.UseFileLog(path);
        // Each 300000-character message is under half a megabyte alone, but the two together
        // exceed it. The test expects the b row in the fresh file, so rollover happens before the
        // second row is written.
        ApplianceLogger.LogMessage(new string('a', 300000));
        ApplianceLogger.LogMessage(new string('b', 300000));

        Assert.True(File.Exists(path + ".old"));
        Assert.Contains(new string('a', 300000), File.ReadAllText(path + ".old"));
        var rows = Rows(path);
        Assert.Equal(2, rows.Length);
        Assert.Contains(new string('b', 300000), rows[1]);

        ApplianceLogger.RemoveLog();
        Assert.False(File.Exists(path));
        Assert.False(File.Exists(path + ".old"));
    }

    [Fact]
    public void EventLogWritesExceptionAsError()
    {
        // Points Mono's event log at a local folder, so the log starts empty and Single finds only
        // this test's entry.
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + _dir);
        ApplianceLogger.UseEventLog();
        ApplianceLogger.LogException(new InvalidOperationException("event boom"));

        var entry = new EventLog("Application").Entries.Cast<EventLogEntry>().Single();
        Assert.Equal(EventLogEntryType.Error, entry.EntryType);
        Assert.Contains("event boom", entry.Message);
    }

    [Fact]
    public void DebugLoggerWritesOneLineToTraceListeners()
    {
        var writer = new StringWriter();
        var listener = new TextWriterTraceListener(writer);
        Trace.Listeners.Add(listener);
        try
        {
            ApplianceLogger.UseDebugLogger();
            ApplianceLogger.LogMessage(EntryType.Error, "to\r\ntrace");
            listener.Flush();
        }
        finally
        {
            // Removed in finally so that a failed assertion cannot leave this listener capturing
            // output in later tests.
            Trace.Listeners.Remove(listener);
        }

        // Split on the platform newline with empty entries dropped, so a single line means the
        // CRLF in the message was folded.
        var lines = writer.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        Assert.Single(lines);
        Assert.EndsWith(": to\\ntrace", lines[0]);
    }

    [Fact]
    public void ComLoggerKeepsItsOwnBackEnd()
    {
        var staticPath = Path.Combine(_dir, "static.csv");
        var comPath = Path.Combine(_dir, "com.csv");
        var com = new ComApplianceLogger();
        com.UseFileLog(comPath);
        ApplianceLogger.UseFileLog(staticPath);

        com.LogMessage("from com");
        ApplianceLogger.LogMessage("from static");

        Assert.Contains("from com", Rows(comPath)[1]);
        Assert.Equal(2, Rows(comPath).Length);
        Assert.Contains("from static", Rows(staticPath)[1]);
        Assert.Equal(2, Rows(staticPath).Length);
    }

    [Fact]
    public void AFileLogThatCannotBeWrittenOrRemovedReleasesTheLock()
    {
        // The log's path names a folder: opening and deleting it throw while the lock is held.
        var unwritable = new ComApplianceLogger();
        unwritable.UseFileLog(_dir);
        unwritable.LogMessage("lost");
        // LogMessage on a folder path returned without throwing, while RemoveLog surfaces the
        // delete failure.
        Assert.IsType<UnauthorizedAccessException>(Record.Exception(() => unwritable.RemoveLog()));

        var path = Path.Combine(_dir, "log.csv");
        var logger = new ComApplianceLogger();
        logger.UseFileLog(path);
        // A monitor lock is re-entrant, so only another thread shows whether it was released; if
        // it was not, Join never returns.
        var other = new Thread(() => logger.LogMessage("kept"));
        other.Start();
        other.Join();
        Assert.Contains("kept", File.ReadAllText(path));
    }
}
