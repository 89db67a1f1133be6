using System;
using System.Diagnostics;

namespace Fendavel.CommonUtils
{
    /// <summary>
    /// Helper for providing easy tracing functionality
    /// The tracing could be divided in different tracegroups with "embeding" different prefixes the tracemessages
    /// </summary>
    public class DebugHelper : ITrace
    {
        private DebugOutHandler       _debugOut; // debug functionality
        private string prefix = String.Empty; // easy separation of tracegroups

        /// <summary>
        ///  CTOR, access only through helper methods, assign to debug out handler and add corresponding prefix
        /// </summary>
        /// <param name="debugHandler">destination debug handler</param>
        /// <param name="prefix">prefix, which is included in every debugout</param>
        internal DebugHelper(DebugOutHandler debugHandler, string prefix)
        {
            // Both handler and prefix must be non-null; empty strings are allowed.
            if (debugHandler == null || prefix == null)
            {
                throw new ArgumentNullException();
            }
            _debugOut = debugHandler;
            this.prefix = prefix;
        }

        /// <summary>
        /// Create debug helper without prefix and empty debugout handler
        /// </summary>
        /// <returns>dummy instance</returns>
        public static DebugHelper Create()
        {
            // Messages go to a no-op handler, so this tracer discards everything.
            return new DebugHelper((msg, args) => {}, string.Empty);
        }

        /// <summary>
        /// Create debug helper without prefix and empty debugout handler
        /// </summary>
        /// <param name="prefix">trace prefix</param>
        /// <returns>dummy instance</returns>
        public static DebugHelper Create(string prefix)
        {
            return new DebugHelper((msg, args) => { }, prefix);
        }

        /// <summary>
        /// Create debug helper with debugger handler and prefix
        /// </summary>
        /// <param name="handler">destination for tracemsg</param>
        /// <param name="prefix">trace prefix</param>
        /// <returns>dummy instance</returns>
        public static DebugHelper Create(DebugOutHandler handler, string prefix)
        {
            return new DebugHelper(handler, prefix);
        }

        /// <summary>
        /// Writes out Message and Arguments, prefix and current time is added
        /// </summary>
        /// <param name="message">formatstring for debugmessage</param>
        /// <param name="args">Parameter for output</param>
        public void Writeline(string message, params object[] args)
        {
            // The prefix passes through String.Format with no arguments, so braces in it must be
            // escaped or formatting throws. Result looks like "10:15:02|<App>::message".
            _debugOut(DateTime.Now.ToLongTimeString() + "|" + String.Format(prefix) + message, args);
        }

        /// <summary>
        /// Trace all exception-related data
        /// </summary>
        /// <param name="e"></param>
        public void TraceException(Exception e)
        {
            // A null exception is reported with the caller's stack instead of throwing.
            if (e == null)
            {
                InvalidOperationOnHelper(GetTraceOfCallingFunction());
                return;
            }
            // Unlike Writeline, this output has no time or prefix.
            _debugOut("Catched exception with Message: {0}\nStacktrace: {1}",
                            e.Message, e.StackTrace);
        }
        
        private StackTrace GetTraceOfCallingFunction()
        {
            // Skips two frames so the trace starts at the code that called into this helper.
            return new StackTrace(2); // the top of the trace is the handler function, the two rest i want
        }

        /// <summary>
        /// Inform about a failed trace attempt without the calling functon 
        /// </summary>
        /// <param name="trace">Stacktrace of calling function</param>
        private void InvalidOperationOnHelper(StackTrace trace)
        {
            // should contain the handler invocation or the function name called without exeption present
            _debugOut("Invoked TraceException on DebugHandler without exception object! Stacktrace: {0}",
                                trace);
        }

        /// <summary>
        /// Use on debug build only! Output of message and raise Assert dialog @ handle
        /// </summary>
        /// <param name="message">formatstring for debugmessage</param>
        /// <param name="args">Parameter for output</param>
        public void AssertAndWriteLine(string message, params object[] args)
        {
            // A throwing handler or a bad format string is reported through the same handler; if
            // that throws too, the exception escapes.
            try
            {
                _debugOut(message, args);
            }
            catch (Exception)
            {
                InvalidOperationOnHelper(GetTraceOfCallingFunction());
            }
        }
    }

    /// <summary>
    /// Encapsulate a delegate for debug out
    /// </summary>
    /// <param name="message">message as format string</param>
    /// <param name="args">arguments for formatstring</param>
    public delegate void DebugOutHandler(string message, params object[] args);
}
