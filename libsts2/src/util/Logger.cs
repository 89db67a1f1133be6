using System.Diagnostics;

namespace com.brirenix.idm.sts.library.util
{
    /// <summary>
    /// The library's log: entries at or above Level go to the trace listeners.
    /// </summary>
    public class Logger
    {
        private static readonly Logger instance = new Logger();

        private Logger()
        {
            Level = LogLevel.ERROR;
        }

        public static Logger GetInstance()
        {
            return instance;
        }

        public LogLevel Level { get; set; }

        public void Append(string message, LogLevel level)
        {
            Append(message, null, level);
        }

        /// <summary>
        /// The detail, such as a stack trace, follows the message on lines of its own.
        /// </summary>
        public void Append(string message, string detail, LogLevel level)
        {
            if (level >= Level && level < LogLevel.OFF)
            {
                Trace.WriteLine(detail == null ? message : message + "\n" + detail, "libsts2 " + level);
            }
        }
    }
}
