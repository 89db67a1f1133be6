using System;

namespace Fendavel.CommonUtils
{
    /// <summary>
    /// Helper class with a functional typeswitch for exceptions
    /// </summary>
    internal static class ExceptionTypeSwitch
    {
        /// <summary>
        /// Do a exception typeswitch on the invoking one.
        /// The switch is laid out in order ot get the most derived
        /// exceptiontype to reach first machint exceptions
        /// </summary>
        /// <param name="source">Caught exception to be analysed</param>
        /// <param name="exceptionCases">Struct with TypeType in Target (exact type), always execute action if IsDefault is true, and the action in Action</param>
        public static void Do(Exception source, 
                                                params ExceptionInfo[] exceptionCases)
        {
            // The array binds as the params array itself, so each case entry is checked.
            ParameterTester.TestObjectArgumentsOnNull(exceptionCases);

            // Source is dereferenced without a check, so a null exception throws here.
            Type exceptionType = source.GetType();
            foreach (var case_entry in exceptionCases)
            {
                // First match wins, so cases must run from most derived to most general; a default
                // entry takes everything after its position.
                if (case_entry.IsDefault ||
                    case_entry.Target.IsAssignableFrom(exceptionType))
                {
                    case_entry.Action(source);
                    return;
                }
            }
            // With no matching case the exception is silently swallowed.
            return;
        }
    }
}
