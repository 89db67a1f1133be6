using System;

namespace Fendavel.CommonUtils
{
    /// <summary>
    /// Used for destination to store info about an catch-case
    /// </summary>
    public class ExceptionInfo
    {
        /// <summary>
        /// If true, this case is used as the default case, and is always executed
        /// </summary>
        public bool IsDefault { get; set; }
        /// <summary>
        /// Type of the current exception
        /// </summary>
        public Type Target { get; set; }
        /// <summary>
        /// Action to execute on Target exception
        /// </summary>
        public Action<Exception> Action { get; set; }

        /// <summary>
        /// Creator for creating a typeswitch-case from a sole exception type
        /// </summary>
        /// <typeparam name="T">Exceptiontype the case should be checked</typeparam>
        /// <param name="action">Delegate to do when this case is reached</param>
        /// <returns>Structure to use in helper functions</returns>
        public static ExceptionInfo Case<T>(Action<T> action) where T : Exception
        {
            // The cast inside the wrapper assumes the switch only calls this case for exceptions
            // assignable to T; passed anything else it throws InvalidCastException.
            return new ExceptionInfo
            {
                Action = x => action((T)x),
                Target = typeof(T)
            };
        }

        /// <summary>
        /// Create an typeswitch default case, which is always executed, if no other case, which does fit, is found
        /// </summary>
        /// <param name="action">Delegate to do when this case is reached</param>
        /// <returns>Structure to use in helper functions</returns>
        public static ExceptionInfo Default(Action<Exception> action)
        {
            // Target is Exception so the case sorts as the most general type in the ordering
            // checks, and IsDefault makes it match whatever reaches it.
            return new ExceptionInfo
            {
                Action = x => action(x),
                Target = typeof(Exception),
                IsDefault = true
            };
        }
    }
}
