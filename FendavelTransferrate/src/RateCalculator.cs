/*
 * Turns cumulative counters from an IGetBandwidthStatistics into rates per second. Each
 * calculation reads both counters, divides their growth since the previous reading by the seconds
 * elapsed, and keeps the new readings and time as the next baseline. The constructor takes a first
 * reading so the first CalculateRates covers the time since construction.
 */
using System;
using Fendavel.CommonUtils;

namespace Fendavel.Transferrate
{
    //this class does not use an adapter because of different functionalities on win 7 and win 8 systems.
    public class RateCalculator
    {
        public class Rates
        {
            public double ReceivedRate;
            public double SentRate;
        }
        private DoWithLambdaCatch __catch;
        private ITraceFactory _tFactory;
        private IGetBandwidthStatistics _currentNetworkStatistics;
        private long _bytesSentLast;
        private long _bytesReceivedLast;
        private DateTime _now = DateTime.Now;
        /// <summary>
        /// Baseline time of the last reading; the seconds elapsed since it divide the counter
        /// growth.
        /// </summary>
        private DateTime _timeOfLastMeasurement = DateTime.Now;
        private RateCalculator(ITraceFactory tFactory, IGetBandwidthStatistics stat)
        {
            ParameterTester.TestObjectArgumentsOnNull(tFactory, stat);
            _currentNetworkStatistics = stat;
            _tFactory = tFactory;
            __catch = LambdaCatchCreator.CreateTraceCatcher(_tFactory.GetDebugTracer());
            // Primes the baselines from zero; the rates returned by this first reading are
            // discarded.
            DoCalculateRates();
        }
        public static RateCalculator Create(ITraceFactory tFactory, IGetBandwidthStatistics inter)
        {
            return new RateCalculator(tFactory, inter);
        }
        public Rates CalculateRates()
        {
            // Stays at zero for both directions when an ArithmeticException stops the calculation.
            Rates retVal = new Rates { ReceivedRate = 0.0, SentRate = 0.0 };
            __catch.Invoke(() =>
                {
                    retVal = DoCalculateRates();
                },
                ExceptionInfo.Case<ArithmeticException>((e) =>
                {
                    _tFactory.GetDebugTracer().Writeline("Catched arithmetic exception of wideType: {0}. Rate will be zero.", e.GetType().Name);
                })
                );
            return retVal;
        }
        /// <summary>
        /// Example: last 1000, current 3000, span 2 gives 1000 per second; a counter that went
        /// backwards gives a negative value, and a zero span gives infinity or NaN, and all of
        /// these become 0.
        /// </summary>
        private double SafeRateCalculation(double lastValue, double currentValue, double span)
        {
            double rVal = (currentValue - lastValue) / span;
            if (rVal < 0.0 || Double.IsInfinity(rVal) || double.IsNaN(rVal))
            {
                rVal = 0.0;
            }
            return rVal;
        }
        private Rates DoCalculateRates()
        {
            DateTime now = DateTime.Now;
            double span = (now - _timeOfLastMeasurement).TotalSeconds;
            // The counters are read once; the same values are the next call's baselines, so no
            // bytes fall between two intervals.
            long bytesSent = _currentNetworkStatistics.GetSentBytes();
            long bytesReceived = _currentNetworkStatistics.GetReceivedBytes();
            Rates retVal = new Rates
            {
                SentRate = this.SafeRateCalculation(_bytesSentLast, bytesSent, span),
                ReceivedRate = this.SafeRateCalculation(_bytesReceivedLast, bytesReceived, span)   //this could be optimized in the way that optimal retrieves are made...
            };
            // Baselines advance even when a rate was clamped to 0, so the next interval starts
            // from the current counters.
            _bytesSentLast = bytesSent;
            _bytesReceivedLast = bytesReceived;
            _timeOfLastMeasurement = now;
            return retVal;
        }
    }
}
