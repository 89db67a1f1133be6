using System;

namespace Fendavel.CommonUtils
{
    /// <summary>
    /// Tester for null-parameter
    /// </summary>
    public static class ParameterTester
    {
        /// <summary>
        /// The default tracer writes nowhere, so the overloads without a handler produce no output.
        /// </summary>
        public static ITrace _tracer = DebugHelper.Create();
        
        /// <summary>
        /// Test all the argument strings on null or empty
        /// </summary>
        /// <param name="args">Strings to test</param>
        public static void TestStringArgumentsOnNullOrEmpty(params string[] args)
        {
            TestStringArgumentsOnNullOrEmpty(_tracer.Writeline, args);
        }

        /// <summary>
        /// Test all the argument strings on null or empty
        /// </summary>
        /// <param name="debugOut">Debugoutput handler</param>
        /// <param name="args">Strings to test</param>
        public static void TestStringArgumentsOnNullOrEmpty(DebugOutHandler debugOut, params string[] args)
        {
            // Throws on the first null or empty string; later arguments are not checked. A null
            // array itself throws on enumeration.
            foreach (string arg in args)
            {
                TestStringArgumentsOnNullOrEmpty(debugOut, arg);
            }
        }

        /// <summary>
        /// Throw exception if string is null or empty
        /// </summary>
        /// <param name="arg">String to test</param>
        public static void TestStringArgumentsOnNullOrEmpty(string arg)
        {
            TestStringArgumentsOnNullOrEmpty(_tracer.Writeline, arg);
        }

        /// <summary>
        /// Throw exception if string is null or empty
        /// </summary>
        /// <param name="arg">String to test</param>
        /// <param name="debugOut">Debugoutput handler</param>
        public static void TestStringArgumentsOnNullOrEmpty(DebugOutHandler debugOut, string arg)
        {
            // The handler is accepted but never called; a failed check only throws, with no
            // parameter name.
            if (String.IsNullOrEmpty(arg))
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Test all passed arguments on null, throw ArgNullEx if test fails
        /// </summary>
        /// <param name="args">Objects to test</param>
        public static void TestObjectArgumentsOnNull(params object[] args)
        {
            // Passing a single array here binds it as the whole params array, so its elements are
            // checked, not the array reference.
            TestObjectArgumentsOnNull(_tracer.Writeline, args);
        }

        /// <summary>
        /// Test all passed arguments on null, throw ArgNullEx if test fails
        /// </summary>
        /// <param name="debugOut">Debugoutput handler</param>
        /// <param name="args">Objects to test</param>
        public static void TestObjectArgumentsOnNull(DebugOutHandler debugOut, params object[] args)
        {
            // Stops at the first null element with an exception.
            foreach (object arg in args)
            {
                TestObjectArgumentsOnNull(arg, debugOut);
            }
        }

        /// <summary>
        /// Test the passed object for null, and throw NotInitializedEx
        /// </summary>
        /// <param name="arg">Object to test</param>
        public static void TestObjectArgumentsOnNull(object arg)
        {
            TestObjectArgumentsOnNull(arg, _tracer.Writeline);
        }

        /// <summary>
        /// Test the passed object for null, and throw NotInitializedEx
        /// </summary>
        /// <param name="arg">Objekt to test</param>
        /// <param name="debugOut">Debugoutput handler</param>
        public static void TestObjectArgumentsOnNull(object arg, DebugOutHandler debugOut)
        {
            // Only a null reference fails; default values of value types arrive boxed and pass.
            if (arg == null)
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Catch an Exception, write it out, and create a non-fatal appstopexception
        /// </summary>
        /// <param name="e">Thrown exception</param>
        /// <param name="assert">If true, debug output handler is assereted</param>
        /// <param name="message">Message to pass to ApplicationException</param>
        public static void GenerateApplicationException(Exception e, bool assert, string message)
        {
            // Both branches trace the same text; they differ only in which tracer method is used.
            if (assert)
            {
                _tracer.AssertAndWriteLine("Catched exception of type: {0}, message: {1}", e.GetType(), e.Message);
            }
            else
            {
                _tracer.Writeline("Catched exception of type: {0}, message: {1}", e.GetType(), e.Message);
            }
            // This method always throws, wrapping the original exception as the inner exception.
            throw new ApplicationException(message, e);
        }
    }
}
