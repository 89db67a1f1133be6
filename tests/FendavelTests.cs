/*
 * Checks the behaviour the program relies on from the shared utility library: trace line layout,
 * null-argument checks and the lambda-based catch builders. Each test builds its own trace sink
 * over a local list, so its assertions see only the lines that test produced. The catch tests pin
 * the handler rules: specific cases come before the default, a default is required, and cases
 * passed at call time win over the ones given when the catcher was built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fendavel.CommonUtils;
using Xunit;

namespace TAHM.Tests
{
    public class FendavelTests
    {
        [Fact]
        public void TraceFactoryWritesWithCallerAndPrefix()
        {
            var lines = new List<string>();
            ITrace trace = TraceFactory.Create((m, a) => lines.Add(string.Format(m, a))).GetDebugTracer("Part::");

            trace.Writeline("value {0}", 7);

            // The expected suffix shows the layout: the caller's assembly name in angle brackets,
            // then the tracer prefix, then the formatted message; whatever comes before the bar is
            // not pinned.
            Assert.EndsWith("|<TAHM.Tests>::Part::value 7", Assert.Single(lines));
        }

        [Fact]
        public void NullChecksTestEveryArgument()
        {
            object none = null;
            ParameterTester.TestObjectArgumentsOnNull("a", 1);
            // A single null anywhere among the arguments fails, whether it is passed as a separate
            // argument or inside an explicit array.
            Assert.Throws<ArgumentNullException>(() => ParameterTester.TestObjectArgumentsOnNull("a", none));
            Assert.Throws<ArgumentNullException>(() => ParameterTester.TestObjectArgumentsOnNull(new object[] { "a", null, "c" }));
            // The string variant also treats an empty string as missing.
            Assert.Throws<ArgumentNullException>(() => ParameterTester.TestStringArgumentsOnNullOrEmpty("a", ""));
        }

        [Fact]
        public void LambdaCatchRunsTheMatchingCaseAndCallCasesFirst()
        {
            string hit = null;
            DoWithLambdaCatch catcher = LambdaCatchCreator.Create(
                ExceptionInfo.Case<IOException>(e => hit = "io"),
                ExceptionInfo.Default(e => hit = "default"));

            catcher(() => throw new FileNotFoundException());
            Assert.Equal("io", hit);
            catcher(() => throw new InvalidOperationException());
            Assert.Equal("default", hit);
            // The call-time FileNotFoundException case is chosen over the built-in IOException
            // case that would also match.
            catcher(() => throw new FileNotFoundException(), ExceptionInfo.Case<FileNotFoundException>(e => hit = "call"));
            Assert.Equal("call", hit);

            // EndOfStreamException derives from IOException, so the IOException case handles it
            // and yields 2 rather than the default's 3.
            Assert.Equal(2, LambdaCatchCreatorWithReturn<int>.Create(
                ExceptionCaseWithReturn<int>.Case<IOException>(e => 2),
                ExceptionCaseWithReturn<int>.Default(e => 3))(() => throw new EndOfStreamException()));
        }

        [Fact]
        public void LambdaCatchRejectsWrongOrderAndMissingDefault()
        {
            // A default placed ahead of a specific case is rejected when the catcher is built, not
            // when it runs.
            Assert.Throws<WrongCatchHandlerOrder>(() => LambdaCatchCreator.Create(
                ExceptionInfo.Default(e => { }), ExceptionInfo.Case<IOException>(e => { })));
            Assert.Throws<ArgumentException>(() => LambdaCatchCreator.Create(ExceptionInfo.Case<IOException>(e => { })));
            // FileNotFoundException derives from IOException, so listing it after the IOException
            // case could never be reached; the expected exception shows the builder rejects that
            // order.
            Assert.Throws<WrongCatchHandlerOrder>(() => LambdaCatchCreatorWithReturn<int>.Create(
                ExceptionCaseWithReturn<int>.Case<IOException>(e => 1),
                ExceptionCaseWithReturn<int>.Case<FileNotFoundException>(e => 2),
                ExceptionCaseWithReturn<int>.Default(e => 3)));
        }

        [Fact]
        public void TraceCatcherWithRethrowTracesAndWraps()
        {
            var lines = new List<string>();
            ITrace trace = TraceFactory.Create((m, a) => lines.Add(string.Format(m, a))).GetDebugTracer();
            var original = new InvalidOperationException("boom");

            // The rethrow variant traces the exception and then throws a new plain Exception that
            // carries the original as InnerException.
            Exception thrown = Assert.Throws<Exception>(() => LambdaCatchCreator.CreateTraceCatcherWithRethrow(trace)(() => throw original));

            Assert.Same(original, thrown.InnerException);
            Assert.Contains("boom", Assert.Single(lines));
            // The plain variant swallows the exception after tracing it, so the call returns
            // normally and the list grows to two lines.
            LambdaCatchCreator.CreateTraceCatcher(trace)(() => throw original);
            Assert.Equal(2, lines.Count);
        }
    }
}
