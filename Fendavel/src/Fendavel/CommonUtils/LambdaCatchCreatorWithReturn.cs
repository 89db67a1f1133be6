using System;
using System.Collections.Generic;

namespace Fendavel.CommonUtils
{
    /// <summary>
    /// Delegate to invoke which encampsulates on lambda-catch statement and returns a 
    /// result of the indicated type
    /// </summary>
    /// <typeparam name="TResult">returntype of the function to execute in</typeparam>
    /// <param name="act">function to execute in a try-catch block</param>
    /// <param name="moreCases">additional cases to check</param>
    /// <returns>the result of the function executed in the try-catch behind the desired result value</returns>
    public delegate TResult DoWithLambdaCatch<TResult>(Func<TResult> act,
                                                       params ExceptionCaseWithReturn<TResult>[] moreCases);
    /// <summary>
    /// Class which allows to create on or more typesafe lambda catch blocks
    /// </summary>
    /// <typeparam name="TResult">returntype of the action to execute in</typeparam>
    public static class LambdaCatchCreatorWithReturn<TResult>
    {
        /// <summary>
        /// Create a typesafe try-catch -> switch-case block, nested deeper in a lambda
        /// </summary>
        /// <param name="exceptionCases">Typesafe pointer to one case in the catch</param>
        /// <returns>DoWithLambdaCatch-Delegate to execute an function in the structured catch block</returns>
        public static DoWithLambdaCatch<TResult> Create(params ExceptionCaseWithReturn<TResult>[] exceptionCases)
        {
            // check if a default cause exists, otherwise some exceptions will be uncaught!
            CheckForDefault(exceptionCases);
            //Check if the order of the catch clauses is improper
            CheckForInheritance(exceptionCases);
            // Validation runs once at creation; cases passed per call are never checked for order
            // or a default.
            return (act, dynCases) => 
            {
                try { return act(); }
                catch (Exception e)
                {
                    // The caught exception is not rethrown; the switch result becomes the call's
                    // return value.
                    return DoExceptionSwitch(e, exceptionCases, dynCases);
                }
            };
        }

        /// <summary>
        /// Analyse the exception with a typeswitch
        /// </summary>
        /// <param name="e">Exception to check in the switch</param>
        /// <param name="createdCases">The cases to analyse</param>
        /// <param name="dynCases">Additional cases passed by function call</param>
        /// <returns>call to rethrow the exception, if no case? rethrow exception</returns>
        private static TResult DoExceptionSwitch(Exception e, ExceptionCaseWithReturn<TResult>[] createdCases, ExceptionCaseWithReturn<TResult>[] dynCases)
        {
            // Per-call cases go first so they can take an exception before the created ones,
            // including the created default.
            List<ExceptionCaseWithReturn<TResult>> cases = new List<ExceptionCaseWithReturn<TResult>>();
            if (dynCases != null)
            {
                cases.AddRange(dynCases);
                cases.AddRange(createdCases);
            }
            else
            {
                cases.AddRange(createdCases);
            }
            return ExceptionTypeSwitchWithReturn<TResult>.Do(e, cases.ToArray());
        }
        /// <summary>
        /// Check the Order of a LambdaCatch-block to avoid a FTBQNOIAION-exception
        /// In more generic words test if at once a base or a derived class is cased first
        /// </summary>
        /// <param name="exceptionCases">Passed catch statements in the start function</param>
        private static void CheckForInheritance(ExceptionCaseWithReturn<TResult>[] exceptionCases)
        {
            // Every pair is compared, so a general type placed before any type assignable to it
            // throws, e.g. Exception before IOException. A default case is itself an Exception
            // target, so it must be last.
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
        private static void CheckForDefault(ExceptionCaseWithReturn<TResult>[] exceptionCases)
        {
            // At least one default is required; with an empty array this throws.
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
