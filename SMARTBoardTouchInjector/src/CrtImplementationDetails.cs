// The C runtime's managed start-up types that Module1 uses.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CrtImplementationDetails
{
    internal class Progress
    {
        internal enum State
        {
            Uninitialized = 0,
        }
    }

    // Holds the gcroot of the message reported when the module fails to load.
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct LanguageSupport
    {
    }

    /// <summary>
    /// Raised when a module fails to load; both constructors only pass their arguments on to
    /// Exception.
    /// </summary>
    internal class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message)
        {
        }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Carries two exceptions: innerException goes to the base as InnerException, nestedException
    /// only to NestedException, which outside code can read but not set.
    /// </summary>
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public Exception NestedException { get; private set; }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }
    }

    internal class ModuleUninitializer
    {
        /// <summary>
        /// One shared instance, created once when the class is initialized.
        /// </summary>
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        /// <summary>
        /// Adds the handler to both DomainUnload and ProcessExit, so it runs for each of those
        /// events that is raised; each call adds it again, and nothing here removes it.
        /// </summary>
        internal void AddHandler(EventHandler handler)
        {
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }

    internal class ThisModule
    {
    }
}
