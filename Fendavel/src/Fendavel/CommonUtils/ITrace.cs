using System;

namespace Fendavel.CommonUtils
{
    /// <summary>
    /// Interface to a tracing entity
    /// </summary>
    public interface ITrace
    {
        /// <summary>
        /// Generic tracemessage function, where oupput og message should be assembled in a string like
        /// &lt;class&gt;&lt;function&gt;&lt;message&gt;&lt;param&gt;
        /// </summary>
        /// <param name="message">Message as FormatString</param>
        /// <param name="args">parameters for formatstring</param>
        void Writeline(string message, params object[] args);
        /// <summary>
        /// Generic tracemessage function, leading to a same output as Writeline
        /// </summary>
        /// <param name="message">Message as FormatString</param>
        /// <param name="args">parameters for formatstring</param>
        void AssertAndWriteLine(string message, params object[] args);
        /// <summary>
        /// Trace data from an exception
        /// </summary>
        /// <param name="e">thrown exception</param>
        void TraceException(Exception e);
    }

    /// <summary>
    /// Interface for acces to construct ITrace instances
    /// </summary>
    public interface ITraceFactory
    {
        /// <summary>
        /// Return an ITrace object with the callingmethod as prefix
        /// </summary>
        /// <returns>DebugHelper instance</returns>
        ITrace GetDebugTracer();
        /// <summary>
        /// Create ITrace instance with given string as prefix
        /// </summary>
        /// <param name="prefix">Prefix for easier debugging</param>
        /// <returns>DebugHelper instance</returns>
        ITrace GetDebugTracer(string prefix);
    }
}
