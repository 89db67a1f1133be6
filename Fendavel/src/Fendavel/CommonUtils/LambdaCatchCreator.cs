using System;
using System.Collections.Generic;

namespace Fendavel.CommonUtils
{
    /// <summary>
    /// Delegate to invoke a second lambda-base try catch block
    /// </summary>
    /// <param name="act">function to execute in a try block</param>
    /// <param name="moreCases">additional cases to check</param>
    public delegate void DoWithLambdaCatch(Action act, 
                                           params ExceptionInfo[] moreCases);
    /// <summary>
    /// Helper class to create a functional typesafe try-catch lambda-case block
    /// </summary>
    public static class LambdaCatchCreator
    {
        /// <summary>
        /// Create a typesafe try-catch -> switch-case block, nested deeper in a lambda
        /// </summary>
        /// <param name="exceptionCases">Typesafe pointer to one case in the catch</param>
        /// <returns>delegate, which can be executed to put your func in the get exceptions wrapped otherwise</returns>
        public static DoWithLambdaCatch Create(params ExceptionInfo[] exceptionCases)
        {
            // check if a default cause exists, otherwise some exceptions will be uncaught!
            CheckForDefault(exceptionCases);
            //Check if the order of the catch clauses is improper
            CheckForInheritance(exceptionCases);
            // Validation happens once here; the returned delegate does not recheck per-call cases.
            return (act, dynamicExceptions) =>
                {
                    try{ act(); }
                    catch(Exception e)
                    {
                        // The exception is handed to the switch and not rethrown unless a case
                        // action throws.
                        DoExceptionSwitch(e, exceptionCases, dynamicExceptions);
                    }
                };
        }

        /// <summary>
        /// Quick create one Exceptioncatch on every exception for tracing only
        /// </summary>
        /// <param name="tracer">Trace-Handle to log exception to</param>
        /// <returns>delegate, which can be executed to put your func in the get exceptions wrapped otherwise</returns>
        public static DoWithLambdaCatch CreateTraceCatcher(ITrace tracer)
        {
            // Every exception is traced and then swallowed, so callers continue as if the action
            // succeeded.
            return LambdaCatchCreator.Create(ExceptionInfo.Default(e => tracer.TraceException(e)));
        }

        /// <summary>
        /// Quick create one Exceptioncatch on every exception for tracing only, with exception rethrow
        /// </summary>
        /// <param name="tracer">Trace-Handle to log exception to</param>
        /// <returns>delegate, which can be executed to put your func in the get exceptions wrapped otherwise</returns>
        public static DoWithLambdaCatch CreateTraceCatcherWithRethrow(ITrace tracer)
        {
            // The action rethrows from inside the catch, so the caller receives a new Exception
            // whose inner exception is the original.
            return LambdaCatchCreator.Create(ExceptionInfo.Default(e => 
                                             { 
                                                tracer.TraceException(e);
                                                throw new Exception("Catched exception in LambdaCatchHandler", e);
                                             })
                                            );
        }

        /// <summary>
        /// Analyse the exception with a typeswitch
        /// </summary>
        /// <param name="e">Exception to check in the switch</param>
        /// <param name="createdCases">The cases to analyse</param>
        /// <param name="dynCases">Additional cases passed by function call</param>
        /// <returns>call to rethrow the exception, if no case? rethrow exception</returns>
        private static void DoExceptionSwitch(Exception e, 
                                              ExceptionInfo[] createdCases,
                                              ExceptionInfo[] dynCases)
        {
            // Per-call cases come first and so outrank the created cases, including the created
            // default.
            List<ExceptionInfo> cases = new List<ExceptionInfo>();
            if (dynCases != null)
            {
                cases.AddRange(dynCases);
                cases.AddRange(createdCases);
            }
            else
            {
                cases.AddRange(createdCases);
            }
            ExceptionTypeSwitch.Do(e, cases.ToArray());
        }

        /// <summary>
        /// Check the Order of a LambdaCatch-block to avoid a FTBQNOIAION-exception
        /// In more generic words test if at once a base or a derived class is cased first
        /// </summary>
        /// <param name="exceptionCases">Passed catch statements in the start function</param>
        private static void CheckForInheritance(ExceptionInfo[] exceptionCases)
        {
            // Any later case whose type is assignable to an earlier one throws, since first-match
            // order would make it unreachable; the default must come last.
            for (int i = 0; i < exceptionCases.Length; i++)
            {
                for (int j = i + 1; j < exceptionCases.Length; j++)
                {
                    if (exceptionCases[i].Target.IsAssignableFrom(exceptionCases[j].Target))
                    {
                        throw new WrongCatchHandlerOrder("Wrong order of catch clauses. {1} is derived from (can be assigned to) {0}. " +
                                            "The catch clause associated with {1} could never be reached.",
                                            exceptionCases[i].Target.Name, exceptionCases[j].Target.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Check for default exception, otherwise an unhandled exception could be possible
        /// </summary>
        /// <param name="exceptionCases">cases passed at lambdacatch creation</param>
        private static void CheckForDefault(ExceptionInfo[] exceptionCases)
        {
            // An empty case array has no default and is rejected.
            foreach (var defaultCheck in exceptionCases)
            {
                if (defaultCheck.IsDefault)
                {
                    return;
                }
            }
            throw new ArgumentException("No default case was specified!");
        }
    }
}
