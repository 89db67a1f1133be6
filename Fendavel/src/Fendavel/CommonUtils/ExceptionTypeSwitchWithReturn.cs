using System;

namespace Fendavel.CommonUtils
{
    /// <summary>
    /// Typesafe class to analyse exception types
    /// </summary>
    /// <typeparam name="TResult">Returntype of functions called in the case-delegates</typeparam>
    internal static class ExceptionTypeSwitchWithReturn<TResult>
    {
        /// <summary>
        /// Do a exception typeswitch on the invoking one.
        /// The switch is laid out in order ot get the most derived
        /// exceptiontype to reach first machint exceptions
        /// </summary>
        /// <param name="source">Caught exception to be analysed</param>
        /// <param name="exceptionCases">Cases to compare source with</param>
        /// <returns>Result of the invoked function</returns>
        public static TResult Do(Exception source,
                                                params ExceptionCaseWithReturn<TResult>[] exceptionCases)
        {
            // Only a null array is rejected; null entries throw NullReferenceException in the
            // loop.
            ParameterTester.TestObjectArgumentsOnNull(exceptionCases);

            Type exceptionType = source.GetType();
            foreach (var case_entry in exceptionCases)
            {
                if (case_entry.IsDefault ||
                    case_entry.Target.IsAssignableFrom(exceptionType))
                {
                    // First match in array order decides the result; later cases are never tried.
                    return case_entry.Action(source);
                }
            }

            // With no matching case the exception is dropped and the default of TResult, e.g. null
            // or 0, is returned.
            return default(TResult);
        }
    }
}
