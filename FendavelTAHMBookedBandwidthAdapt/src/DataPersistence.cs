/*
 * Stores the latest bandwidth analysis result in the shared configuration and rebuilds it from
 * there. A last-analysis timestamp of DateTime.MinValue means nothing has been saved yet.
 * SaveNewAnalysis sets the timestamp together with the values. GetOldAnalysisData turns the stored
 * values back into a successful result vector.
 */
using System;

using Fendavel.BookedBandwidth;
using Fendavel.CommonUtils;

using MVShared.Model;

namespace Fendavel.TAHM.BookedBandwidthAdaptor
{
    public class DataPersistence : IDataPersistence
    {
        private ITrace _tracer;
        private IConfiguration _configuration;

        private DataPersistence(ITrace tracer, IConfiguration configuration)
        {
            ParameterTester.TestObjectArgumentsOnNull(tracer, configuration);
            _tracer = tracer;
            _configuration = configuration;
        }

        public static IDataPersistence Create(ITrace tracer, IConfiguration configuration)
        {
            return new DataPersistence(tracer, configuration);
        }

        public Boolean DoWeHaveOldData()
        {
            // MinValue serves as the marker for "never analysed".
            if (_configuration.LastBandbreitenAnalyse != DateTime.MinValue)
                return true;

            return false;
        }

        public DateTime LastCheckDate()
        {
            return _configuration.LastBandbreitenAnalyse;
        }

        public IAnalysisResultVector GetOldAnalysisData()
        {
            // This goes through the direct-value constructor, so a stored null or empty access
            // type hits that constructor's argument test.
            return AnalysisResultVector.Create(_configuration.LastAccessType,
                _configuration.LastUpstream,
                _configuration.LastDownstream,
                _configuration.LastFastPathEnabled);
        }

        public void SaveNewAnalysis(IAnalysisResultVector result)
        {
            ParameterTester.TestObjectArgumentsOnNull(result);

            // Records local time at saving. The result is stored whether or not
            // WasAnalysisSuccessful is true, so a failed result writes its unset values.
            _configuration.LastBandbreitenAnalyse = DateTime.Now;
            _configuration.LastAccessType = result.AccessMediumType;
            _configuration.LastUpstream = result.UpstreamSpeed;
            _configuration.LastDownstream = result.DownStreamSpeed;
            _configuration.LastFastPathEnabled = result.FastPathEnabled;
        }
    }

}
