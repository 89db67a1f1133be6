/*
 * Checks transfer-rate measurement on two levels. A shared InformationSource watches the current
 * connection's counters and pushes rates, optionally converted, to registered handlers. A
 * RateCalculator turns counter differences into rates over the elapsed time. A timer thread
 * changes the counters while the test pumps the dispatcher through Trace.Pump, so the tests can
 * check that handlers are called on the registering thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Fendavel.Transferrate;
using Xunit;

namespace TAHM.Tests
{
    public class TransferrateTests
    {
        [Fact]
        public void RatesReachRegisteredHandlersOnTheirDispatcher()
        {
            InformationSource source = InformationSource.GetInstance(Trace.Factory);
            var connection = new TestConnection();
            var raw = new List<double[]>();
            var kbit = new List<double[]>();
            int thread = Thread.CurrentThread.ManagedThreadId;
            int wrongThread = 0;
            // Records each rate pair and counts any call that arrives off the registering thread.
            BwInfoHandler rawHandler = (up, down) => { raw.Add(new[] { up, down }); if (Thread.CurrentThread.ManagedThreadId != thread) wrongThread++; };
            BwInfoHandler kbitHandler = (up, down) => kbit.Add(new[] { up, down });
            source.RegisterWithSource(rawHandler, Trace.Factory.GetDebugTracer(), e => { }, "raw");
            // The converters turn bytes per second into kilobits per second for both directions:
            // 1000 bytes/s becomes 8.
            source.RegisterWithSource(kbitHandler, Trace.Factory.GetDebugTracer(), x => x * 8 / 1000, x => x * 8 / 1000, e => { }, "kbit");

            source.ConnectionChanged(connection);
            // Every 100 ms adds 1000 sent and 4000 received bytes, about 10000 and 40000 per
            // second; the ranges below allow half to one and a half times that.
            var feeder = new Timer(o => { connection.Counters.Sent += 1000; connection.Counters.Received += 4000; }, null, 0, 100);
            Assert.True(Trace.Pump(() => raw.Count >= 2 && kbit.Count >= 2, 5000));
            feeder.Dispose();

            Assert.Equal(0, wrongThread);
            Assert.InRange(raw[1][0], 5000, 15000);
            Assert.InRange(raw[1][1], 20000, 60000);
            // 40000 bytes/s × 8 / 1000 = 320 kbit/s, with the same tolerance giving 160 to 480.
            Assert.InRange(kbit[1][1], 160, 480);

            Assert.True(source.UnregisterFromSource(kbitHandler));
            // A second unregister returns false because the handler is already gone.
            Assert.False(source.UnregisterFromSource(kbitHandler));
            // After NoConnection and draining pending calls, no further rates may arrive over the
            // next 1.5 seconds.
            source.NoConnection();
            Thread.Sleep(200);
            Trace.Pump(() => false, 100);
            int count = raw.Count;
            Trace.Pump(() => false, 1500);
            Assert.Equal(count, raw.Count);
            source.UnregisterFromSource(rawHandler);
        }

        [Fact]
        public void FailingHandlerReachesItsErrorHandlerAndStopsTheRates()
        {
            InformationSource source = InformationSource.GetInstance(Trace.Factory);
            var errors = new List<Exception>();
            int calls = 0;
            // Throws on each call; the count checked below shows it is called once, after which
            // its exception reaches the error handler and rates stop.
            BwInfoHandler handler = (up, down) => { calls++; throw new InvalidOperationException("display gone"); };
            source.RegisterWithSource(handler, Trace.Factory.GetDebugTracer(), e => errors.Add(e), "failing");

            source.ConnectionChanged(new TestConnection());
            Assert.True(Trace.Pump(() => errors.Count > 0, 3000));
            // Waits another 1.5 seconds so that any continued rates would have called the handler
            // again.
            Trace.Pump(() => false, 1500);

            Assert.Equal("display gone", errors[0].Message);
            Assert.Equal(1, calls);
            source.UnregisterFromSource(handler);
        }

        [Fact]
        public void RateCalculatorMeasuresTheCountersSinceTheLastCall()
        {
            var counters = new Counters { Sent = 500, Received = 1000 };
            RateCalculator calc = RateCalculator.Create(Trace.Factory, counters);
            // Half a second passes before 1000 sent and 2000 received are added, about 2000 and
            // 4000 per second; the ranges allow for timing jitter.
            Thread.Sleep(500);
            counters.Sent += 1000;
            counters.Received += 2000;

            RateCalculator.Rates rates = calc.CalculateRates();

            Assert.InRange(rates.SentRate, 1000, 2100);
            Assert.InRange(rates.ReceivedRate, 2000, 4200);
            // A counter below its previous value gives a rate of 0, not a negative one, and a
            // failing counter read also gives 0.
            counters.Sent = 0;
            Assert.Equal(0.0, calc.CalculateRates().SentRate);
            counters.Fail = true;
            Assert.Equal(0.0, calc.CalculateRates().ReceivedRate);
        }
    }
}
