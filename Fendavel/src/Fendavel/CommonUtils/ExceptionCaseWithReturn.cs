using System;

namespace Fendavel.CommonUtils
{
    /// <summary>
    /// Typesafe container holding info about an exception catch case
    /// </summary>
    /// <typeparam name="TResult">Returntype of invoked Action</typeparam>
    public class ExceptionCaseWithReturn<TResult>
    {
        /// <summary>
        /// this entry is the default case for every exception
        /// </summary>
        public bool IsDefault { get; set; }
        /// <summary>
        /// Type of the exception to apply this function on
        /// </summary>
        public Type Target { get; set; }
        /// <summary>
        /// Delegate to execute if exception is of Target type
        /// </summary>
        public Func<Exception, TResult> Action { get; set; }

        /// <summary>
        /// Create catch case of the indicated type, if action is a Func returning TResult
        /// </summary>
        /// <typeparam name="T">Exceptiontype to analyse</typeparam>
        /// <param name="action">Func to execute on an exception of type T</param>
        /// <returns>ExceptionCaseWithReturn with indicated Settings</returns>
        public static ExceptionCaseWithReturn<TResult> Case<T>(Func<T, TResult> action)
                                                       where T : Exception
        {
            // The cast relies on the switch matching Target first; otherwise it throws
            // InvalidCastException.
            return new ExceptionCaseWithReturn<TResult>
            {
                Action = x => action((T)x),
                Target = typeof(T)
            };
        }

        /// <summary>
        /// Create a Default case if you name you action-delegate in a  Default method call
        /// </summary>
        /// <param name="action">Func to execute on an exception of type T</param>
        /// <returns>ExceptionCaseWithReturn with indicated Settings</returns>
        public static ExceptionCaseWithReturn<TResult> Default(Func<Exception, TResult> action)
        {
            // Marked default so the creator's mandatory-default check passes and the switch
            // accepts any exception here.
            return new ExceptionCaseWithReturn<TResult>
            {
                Action = x => action(x),
                Target = typeof(Exception),
                IsDefault = true
            };
        }
    }
}
