/*
 * Records timestamped messages with a severity through one of several back ends chosen at run
 * time: CSV files that roll over by size, the Windows Application event log, trace output, or
 * nothing. ApplianceLogger (static, for .NET callers) and ComApplianceLogger (per instance, for
 * COM clients) each hold an IApplianceLog reference that starts as NullLogger and is replaced by
 * the Use* methods; every logging call is forwarded to it. The abstract base turns formatted
 * messages and exceptions into plain LogMessage calls, so each back end implements only RemoveLog
 * and the two-argument LogMessage. FileLogger serializes all file access across processes and
 * sessions through a named mutex that grants every account full rights, and checks the file's size
 * before each append.
 */
namespace AplLogger
{
    using System;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Threading;
    using System.Reflection;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Relative severity of a log item.
    /// </summary>
    [ComVisible(true),
    Guid("DAF5A58F-B8C6-4A6B-AC86-08453F97A8D9")]
    public enum EntryType
    {
        /// <summary>
        /// Serious error logged by the system, such as an exception.
        /// </summary>
        Exception = -1,
        /// <summary>
        /// An error that is significant.
        /// </summary>
        Error = EventLogEntryType.Error,
        /// <summary>
        /// A warning that might not be significant.
        /// </summary>
        Warning = EventLogEntryType.Warning,
        /// <summary>
        /// An informative message.
        /// </summary>
        Information = EventLogEntryType.Information,
        /// <summary>
        /// A detailed message for following the program's flow. Its value is distinct from the
        /// others so that the CSV's severity column reads Trace.
        /// </summary>
        Trace = EventLogEntryType.SuccessAudit
    }

    /// <summary>
    /// One CSV row: the constructor captures the time, user and cleaned message, and Write emits
    /// them in the same column order as the header that FileLogger.CreateLog writes.
    /// </summary>
    internal class LogRecord
    {
        public DateTime timeStamp;
        public string source;
        public EntryType type;
        public string user;      
        public string message;

        public LogRecord(string src, EntryType typ, string msg)
        {
            // Taken at construction, so the row shows when the message was logged even if the
            // writer later waited on the mutex.
            this.timeStamp = DateTime.Now;
            this.source = src;
            this.type = typ;
            this.user = Environment.UserName;
            // Carriage returns are dropped and line feeds become the two characters backslash and
            // n, so a multi-line message such as an exception trace stays in one row: "a\r\nb"
            // becomes a\nb. A null msg throws here.
            this.message = msg.Replace("\r", "").Replace("\n", "\\n");
        }

        public void Write(StreamWriter sw)
        {
            // The trailing comma is literal text in the format string and separates the timestamp
            // from the user column.
            sw.Write(timeStamp.ToString("dd/MM/yyyy HH:mm:ss.ffff,"));
            sw.WriteLine("{0},{1},{2},\"{3}\"", this.user, this.source, this.type, this.message.Replace("\"", "\"\""));
        }
    }

    // this class is defined as a base class so that we can have separate implementations of
    // the ApplianceLog methods without proliferating the logic for handling the class behaviours
    internal abstract class IApplianceLog
    {
        /// <summary>
        /// Static, so one cached process name is shared by every logger type in the AppDomain.
        /// </summary>
        protected static string _appName = null;

        public abstract void RemoveLog();

        // implement this method in each appender
        public abstract void LogMessage(EntryType type, string msg);

        /// <summary>
        /// Formats first and hands the result to the back end's own LogMessage, so subclasses never
        /// deal with format strings.
        /// </summary>
        public virtual void LogMessage(EntryType type, string format, params object[] arg)
        {
            try
            {
                string msg = String.Format(format, arg);
                LogMessage(type, msg);
            }
            catch (Exception)
            {
                // A malformed format string or too few arguments makes String.Format throw;
                // instead of losing the call, the raw format string is logged with severity
                // Exception.
                LogMessage(EntryType.Exception, "Invalid format for LogMessage - " + format);
            }
        }

        public virtual void LogException(Exception ex)
        {
            // ToString includes the type, message, inner exceptions and stack trace; LogRecord and
            // DebugLogger fold its line breaks into one line.
            LogMessage(EntryType.Exception, ex.ToString());
        }

        protected static string GetApplicationName()
        {
            // Looked up on the first call; later calls reuse the cached process name.
            if (_appName == null)
            {
                Process proc = Process.GetCurrentProcess();
                _appName = proc.ProcessName;
            }
            
            return _appName;
        }

        protected static string GetCallerName()
        {
            StackFrame frame = new StackTrace().GetFrame(1);
            MethodBase method = frame.GetMethod();
            return method.Name;
        }
    }

    /// <summary>
    /// Appends rows to a CSV file while holding the shared mutex. It creates the file with a header
    /// when the file is missing, and moves it aside to a single backup when an append would push it
    /// past the size limit.
    /// </summary>
    internal class FileLogger : IApplianceLog, IDisposable
    {
        private const string LOGFILE1 = @"c:\Settings\ApplianceLog1.csv";
        private const string LOGFILE2 = @"c:\Settings\ApplianceLog2.csv";
        private const string BACKUPEXT = ".old";
        private const long MAX_LOG_LENGTH = 1024 * 1024;
        /// <summary>
        /// Milliseconds to wait for the mutex; if another process holds it longer, the message or
        /// removal is skipped rather than blocking the caller.
        /// </summary>
        private const int WAIT_TIMEOUT = 500;
        
        private String _filePath;
        /// <summary>
        /// Both constructors open the same name, so default and custom-path loggers in every
        /// process take turns on one lock.
        /// </summary>
        private SecurityNeutralMutex _mutex;
        private Boolean _useCustom;

        // use the default log file
        public FileLogger()
        {
            _mutex = new SecurityNeutralMutex(false, "ApplianceLog_Mutex");
            _filePath = LOGFILE1;
        }

        // create a named log file
        public FileLogger(String path)
        {
            _mutex = new SecurityNeutralMutex(false, "ApplianceLog_Mutex");
            // In custom mode the backup sits next to the log as path plus ".old"; in default mode
            // the backup is LOGFILE2.
            _useCustom = true;
            _filePath = path;
        }

        public void Dispose()
        {
            _mutex.Dispose();
        }

        public override void RemoveLog()
        {
            // If the mutex isn't acquired within WAIT_TIMEOUT, nothing is deleted. Otherwise both
            // the live log and its backup are removed; a missing file is not an error for
            // File.Delete.
            if (_mutex.WaitOne(WAIT_TIMEOUT))
            {
                try
                {
                    if (_useCustom)
                    {
                        File.Delete(_filePath);
                        File.Delete(_filePath + BACKUPEXT);
                    }
                    else
                    {
                        File.Delete(LOGFILE1);
                        File.Delete(LOGFILE2);
                    }
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
            }
        }

        public override void LogMessage(EntryType type, string msg)
        {
            try
            {
                // Built before the wait, so its timestamp and any exception from a null message
                // come before the lock is taken.
                LogRecord entry = new LogRecord(GetApplicationName(), type, msg);

                // Any failure from the record, the file access or the mutex is caught below and
                // the message is dropped, so logging never throws to the caller.
                if (_mutex.WaitOne(WAIT_TIMEOUT))
                {
                    try
                    {
                        // The 60 characters approximate the timestamp, user, program and severity
                        // columns added around the message; msg.Length counts characters, not bytes.
                        TruncateLogFile(msg.Length + 60);

                        // The file is opened and closed for each message, so no handle is held between
                        // calls and other processes can append in turn.
                        using (StreamWriter sw = File.AppendText(_filePath))
                        {
                            entry.Write(sw);
                            sw.Close();
                        }
                    }
                    finally
                    {
                        _mutex.ReleaseMutex();
                    }
                }
            }
            catch (Exception)
            {
                // suppress so that we do not disrupt execution
            }
        }

        /// <summary>
        /// Runs while the caller holds the mutex. Rolls over when the current size plus the
        /// estimate exceeds 512 KiB (524,288 bytes). For example, a 500,000-byte file and a
        /// 30,000-character message give 500,000 + 30,060 = 530,060, so the file becomes the backup
        /// and a fresh one is started; with a 20,000-character message the total of 520,060 stays
        /// under the limit and the row is appended.
        /// </summary>
        private void TruncateLogFile(int newMsgLen)
        {
            try
            {
                if (!File.Exists(_filePath))
                {
                    CreateLog();
                }
                else if (new FileInfo(_filePath).Length + newMsgLen > 512 * 1024)
                {
                    if (_useCustom)
                    {
                        // The old backup is deleted first because File.Move throws when the
                        // destination already exists; only one generation of history is kept.
                        File.Delete(_filePath + BACKUPEXT);
                        File.Move(_filePath, _filePath + BACKUPEXT);
                    }
                    else
                    {
                        // In default mode _filePath is LOGFILE1, so this moves the live log into
                        // the backup slot.
                        File.Delete(LOGFILE2);
                        File.Move(LOGFILE1, LOGFILE2);
                    }
                    // The new file holds only the header line, so the next append lands below it.
                    CreateLog();
                }
            }
            catch (Exception)
            {
                // suppress internal errors when writing to log
            }
        }

        private void CreateLog()
        {
            // WriteAllLines creates or overwrites the file; the column names follow the order used
            // by LogRecord.Write.
            File.WriteAllLines(_filePath, new string[] { "date(d/M/y H:m:s), user, program, severity, message" });
        }
    }

    /// <summary>
    /// Enhanced system logging functionality.
    /// </summary>
    /// <example>
    /// To assist in debugging your code with the ApplianceLogger class you should place lines in your code similar to:
    /// <code>
    /// ApplianceLogger.LogMessage("Descriptive message here.");
    /// </code>
    /// To assist when certain exceptions are raised you should place lines in your code similar to:
    /// <code>
    /// catch (Exception ex)
    /// {
    ///     ApplianceLogger.LogException (ex);
    /// }
    /// </code>
    /// </example>
    public class ApplianceLogger
    {
        /// <summary>
        /// Until one of the Use* methods runs, every call goes to NullLogger and is discarded. The
        /// field is static, so the choice applies to the whole AppDomain and the last call wins.
        /// </summary>
        private static IApplianceLog _logger = new NullLogger();

        /// <summary>
        /// Directs ApplianceLogger to append logging items to the event log.
        /// </summary>
         public static void UseEventLog()
        {
           // Exceptions from looking up or registering the event source aren't caught, so they
           // reach the caller of UseEventLog.
           _logger = new EventLogger ();
        }

        /// <summary>
        /// Directs ApplianceLogger to append logging items to the default log file.
        /// </summary>
        public static void UseFileLog()
        {
            _logger = new FileLogger();
        }

        public static void UseFileLog(String path)
        {
            _logger = new FileLogger(path);
        }

        public static void UseDebugLogger()
        {
            _logger = new DebugLogger();
        }

        public static void UseUnitTestLog()
        {
            
        }

        /// <summary>
        /// Removes any previously logged data so that only new events are recorded.
        /// </summary>
        public static void RemoveLog()
        {
            _logger.RemoveLog();
        }

        /// <summary>
        /// Appends a message onto the log.
        /// </summary>
        /// <param name="type">Relative severity of a log item.</param>
        /// <param name="msg">Descriptive message to be logged.</param>
        public static void LogMessage(EntryType type, string msg)
        {
            _logger.LogMessage(type, msg);
        }

        /// <summary>
        /// Appends a message onto the log.
        /// </summary>
        /// <param name="type">Relative severity of a log item.</param>
        /// <param name="format">Format of message.</param>
        /// <param name="arg">Arguments of instantiation in message.</param>
        public static void LogMessage(EntryType type, String format, params object[] arg)
        {
            _logger.LogMessage(type, format, arg);
        }

        /// <summary>
        /// Convenience function, assumes type of EntryType.Information.
        /// </summary>
        /// <param name="msg">Descriptive message to be logged.</param>
        public static void LogMessage(string msg)
        {
            _logger.LogMessage(EntryType.Information, msg);
        }

        /// <summary>
        /// Appends an exception onto the log.
        /// </summary>
        /// <param name="ex">Exceptional happening that should be logged.</param>
        public static void LogException(Exception ex)
        {
            // Only this entry point guards against exceptions itself; for example, a null ex
            // throws in IApplianceLog.LogException and is swallowed here.
            try
            {
                _logger.LogException(ex);
            }
            catch
            {
                // never throw exception from logger
            }
        }
    }

    // writes to the trace listeners (debug output available through a debugger)
    internal class DebugLogger : IApplianceLog
    {
        public override void RemoveLog()
        {
             // do nothing
        }
        
        /// <summary>
        /// Writes only the time of day and the message to the trace listeners; the severity isn't
        /// written, and RemoveLog has nothing to clear.
        /// </summary>
        public override void LogMessage(EntryType type, string msg)
        {
            // remove multi-line habit of some exception messages to write a single line for log analysis purposes
            msg = msg.Replace("\r", "").Replace("\n", "\\n");

            System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", DateTime.Now.ToString("HH:mm:ss.ffff"), msg));
        }
    }

    // default logger that does nothing
    internal class NullLogger : IApplianceLog
    {
        public override void RemoveLog()
        {
            // do nothing
        }

        /// <summary>
        /// Every message is discarded; this is the initial back end of both ApplianceLogger and
        /// ComApplianceLogger.
        /// </summary>
        public override void LogMessage(EntryType type, string msg)
        {
            // do nothing
        }
    }

    /// <summary>
    /// Dual interface, so COM clients can bind early through the vtable or late through IDispatch.
    /// COM has no overloading, so the exported type library gives the second UseFileLog and
    /// LogMessage decorated names such as UseFileLog_2.
    /// </summary>
    [ComVisible(true),
    Guid("98D16057-2D10-4A97-AD8A-F678DFBB540E"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IApplianceLogger
    {
        void UseEventLog();

        void UseFileLog();

        void UseFileLog(string path);

        void UseUnitTestLog();

        void RemoveLog();

        void LogMessage(EntryType type, string msg);

        void LogMessage(string msg);
    }

    /// <summary>
    /// ClassInterfaceType.None exposes only IApplianceLogger to COM, so that interface's GUID and
    /// member order define the contract with clients.
    /// </summary>
    [ComVisible(true),
    Guid("9F5BF9EA-89CA-4EC5-88C3-194025FA9D92"),
    ClassInterface(ClassInterfaceType.None)]
    public class ComApplianceLogger : IApplianceLogger
    {
        /// <summary>
        /// Held per instance, unlike the static ApplianceLogger, so each COM object chooses its
        /// back end independently; FileLogger instances still share the one named mutex.
        /// </summary>
        private IApplianceLog _logger = new NullLogger();
    
        public void UseEventLog()
        {
            _logger = new EventLogger();
        }

        public void UseFileLog()
        {
            _logger = new FileLogger();
        }

        public void UseFileLog(String path)
        {
            _logger = new FileLogger(path);
        }

        public void UseUnitTestLog()
        {

        }

        public void RemoveLog()
        {
            _logger.RemoveLog();
        }

        public void LogMessage(EntryType type, string msg)
        {
            _logger.LogMessage(type, msg);
        }

        public void LogMessage(string msg)
        {
            _logger.LogMessage(EntryType.Information, msg);
        }
    }

    internal class EventLogger : IApplianceLog
    {
        private EventLog _log;

        internal EventLogger()
        {
            string appName = GetApplicationName();
            // Registers the process name as a source under the Application log the first time it
            // is seen on the machine; both SourceExists and CreateEventSource run unguarded.
            if (!EventLog.SourceExists(appName))
            {
                EventLog.CreateEventSource(appName, "Application");
            }

            _log = new EventLog();
            _log.Source = appName;
        }

        public override void RemoveLog()
        {
            // do nothing
        }

        public override void LogMessage(EntryType type, string msg)
        {
            try
            {
                // EntryType's other members were defined from EventLogEntryType values, so the
                // cast below maps them directly; Exception is -1, which has no counterpart, so it
                // is written as Error.
                if (type == EntryType.Exception)
                {
                    type = EntryType.Error;
                }
                _log.WriteEntry(msg, (EventLogEntryType)type);
            }
            catch (Exception)
            {
                // suppress so that we do not disrupt execution
            }
        }
    }

    /// <summary>
    /// Wraps a named Mutex in the Global namespace with an access rule allowing full control to
    /// everyone, so processes running under different accounts or sessions can open and wait on the
    /// same lock.
    /// </summary>
    internal class SecurityNeutralMutex : IDisposable
    {
        private Mutex _mutex;
        /// <summary>
        /// True when this constructor created the OS mutex, false when it opened one that already
        /// existed; the security settings take effect only on creation.
        /// </summary>
        private bool _mutexWasCreated;

        public bool MutexWasCreated { get { return _mutexWasCreated; } }

        public SecurityNeutralMutex(bool initiallyOwned, string mutexName)
        {
            MutexAccessRule worldRule = new MutexAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    MutexRights.FullControl, AccessControlType.Allow);

            MutexSecurity security = new MutexSecurity();
            security.AddAccessRule(worldRule);

            // The "Global\" prefix puts the name in the machine-wide kernel namespace rather than
            // the current session's, so services and interactive sessions see one object.
            _mutex = new Mutex(false, "Global\\" + mutexName, out _mutexWasCreated, security);
        }

        public void Dispose()
        {
            _mutex.Dispose();
        }

        //
        // Summary:
        //     Releases the underlying operating system mutex.
        public void Close()
        {
            _mutex.Close();
        }
       
        //
        // Summary:
        //     Releases the System.Threading.Mutex once.
        public void ReleaseMutex()
        {
            _mutex.ReleaseMutex();
        }

        //
        // Summary:
        //     Blocks the current thread until the current System.Threading.Mutex receives
        //     a signal.
        //
        // Returns:
        //     true if the current instance receives a signal. If the current instance
        //     is never signaled, System.Threading.WaitHandle.WaitOne(System.Int32,System.Boolean)
        //     never returns.
        //
        // Exceptions:
        //   System.ObjectDisposedException:
        //     The underlying handle is closed.
        //
        //   T:System.Threading.AbandonedMutexException:
        //     The thread has been terminated while it owns the mutex.
        public bool WaitOne()
        {
            return _mutex.WaitOne();
        }
        
        //
        // Summary:
        //     Blocks the current thread until the current System.Threading.Mutex receives
        //     a signal, using a 32-bit signed integer to specify the time interval in milliseconds.
        //
        // Parameters:
        //   millisecondsTimeout:
        //     The number of milliseconds to wait, or System.Threading.Timeout.Infinite
        //     (-1) to wait indefinitely.
        //
        // Returns:
        //     true if the current instance receives a signal; otherwise, false.
        //
        // Exceptions:
        //   System.ArgumentOutOfRangeException:
        //     millisecondsTimeout is a negative number other than -1, which represents
        //     an infinite time-out.
        //
        //   System.ObjectDisposedException:
        //     The underlying handle is closed.
        //
        //   T:System.Threading.AbandonedMutexException:
        //     The thread has been terminated while it owns the mutex.
        //
        //   System.InvalidOperationException:
        //     The underlying handle is invalid.
        //
        //   T:System.InvalidCastException:
        //     The underlying Windows handle could not be converted into a wait handle.
        //     This can happen for transparent proxy objects.
        public bool WaitOne(Int32 millisecondsTimeout)
        {
            return _mutex.WaitOne(millisecondsTimeout);
        }

        //
        // Summary:
        //     Waits for all the elements in the specified array to receive a signal.
        //
        // Parameters:
        //   waitHandles:
        //     An array of type WaitHandle that contains the objects for which the current
        //     instance will wait.
        //
        // Returns:
        //     true when every element in waitHandles has received a signal; otherwise
        //     the method never returns.
        //
        // Exceptions:
        //   T:System.ArgumentNullException:
        //     waitHandles is null.
        //
        //   T:System.ArgumentException:
        //     waitHandles contains a transparent proxy for a System.Threading.WaitHandle
        //     object.
        //
        //   T:System.ArgumentException:
        //     waitHandles contains more than the system-permitted number of handles. (The
        //     maximum number of handles, which is not the same on every system, can be
        //     retrieved from the MaxWaitHandles property.)
        //
        //   T:System.ArgumentException:
        //     The array is empty.
        //
        //   T:System.Threading.AbandonedMutexException:
        //     1: One or more elements of waitHandles is a System.Threading.Mutex and
        //     the calling thread exited without releasing the mutex.
        //     2: One or more elements of waitHandles <= 64 and is a System.Threading.Semaphore
        //     and the calling thread exited without releasing the semaphore.
        public static int WaitAny(WaitHandle[] waitHandles)
        {
            return WaitHandle.WaitAny(waitHandles);
        }
    }
}
