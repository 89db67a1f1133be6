/*
 * Holds the outcome of one bandwidth analysis: either a failure code, or the access medium type,
 * upstream and downstream speeds and fast-path flag. The three Create overloads each pick a
 * private constructor. A null field array or an explicit error gives a failed result, and direct
 * values, as used when restoring stored data, give a successful one. A field array is parsed
 * through a table that maps each key to a property setter. A parsed result counts as successful
 * only when nothing threw and a non-empty access medium type was found.
 */
using System;
using System.Collections.Generic;
using Fendavel.BookedBandwidth;
using Fendavel.MSystemHlp.SELROLIA.Soap2Access;
using Fendavel.CommonUtils;

namespace Fendavel.TAHM.BookedBandwidthAdaptor
{
    /// <summary>
    /// This class represents the result of a bandwidth analysis, which either contains 
    /// the speeds/access medium type or in case of a failure an error type
    /// </summary>
    class AnalysisResultVector : IAnalysisResultVector
    {
        /// <summary>
        /// Set once by whichever constructor ran; the speed properties are only filled on the
        /// success paths.
        /// </summary>
        private Boolean _wasSuccessful;
        /// <summary>
        /// Only the error constructor assigns this; the other paths leave the enum at its default
        /// (zero) value.
        /// </summary>
        private BandwidthAnalysisError _error;

        // SOAP handlers - used to analyze the fields sent from the SOAP request
        private Dictionary<String, Action<String>> _soapAnswerHandlers;


        private AnalysisResultVector(BandwidthAnalysisError error)
        {
            _wasSuccessful = false;
            _error = error;
        }

        private AnalysisResultVector(KeyValueType[] fields)
        {
            // The handler table must exist before AnalyzeFields looks keys up in it.
            SetUpSoapAnswerHandlers();
            _wasSuccessful = AnalyzeFields(fields);
        }

        private AnalysisResultVector(String accessMediumType, long upstream, long downstream, Boolean fastPath)
        {
            ParameterTester.TestStringArgumentsOnNullOrEmpty(accessMediumType);
            _wasSuccessful = true;
            AccessMediumType = accessMediumType;
            UpstreamSpeed = upstream;
            DownStreamSpeed = downstream;
            FastPathEnabled = fastPath;
        }

        public static IAnalysisResultVector Create(KeyValueType[] fields)
        {
            if (fields == null)
            {
                // A missing field array is treated like unreadable stream data rather than as an
                // empty answer.
                return new AnalysisResultVector(BandwidthAnalysisError.XML_CantReadStreams);
            }
            return new AnalysisResultVector(fields);
        }

        public static IAnalysisResultVector Create(BandwidthAnalysisError error)
        {
            return new AnalysisResultVector(error);
        }

        public static IAnalysisResultVector Create(String accessMediumType, long upstream, long downstream, Boolean fastPath)
        {
            return new AnalysisResultVector(accessMediumType, upstream, downstream, fastPath);
        }

        private void SetUpSoapAnswerHandlers()
        {
            _soapAnswerHandlers = new Dictionary<String, Action<String>>();
            _soapAnswerHandlers.Add("access_medium_type", (s) => { AccessMediumType = s; });

            _soapAnswerHandlers.Add("access_up_speed", (s) =>
            {
                // Convert.ToInt32 throws on non-numeric text or on values outside the Int32 range,
                // and AnalyzeFields turns that into a failed result. Example: "16000" sets 16000.
                UpstreamSpeed = Convert.ToInt32(s);
            });

            _soapAnswerHandlers.Add("access_down_speed", (s) =>
            {
                DownStreamSpeed = Convert.ToInt32(s);
            });
            _soapAnswerHandlers.Add("access_interleaver", (s) =>
            {
                // Fast path counts as enabled only for the exact text "0"; any other value,
                // including "1" or empty, sets it false.
                FastPathEnabled = string.Equals(s, "0");
            });
        }

        private Boolean AnalyzeFields(KeyValueType[] fields)
        {
            try
            {
                foreach (KeyValueType currentField in fields)
                {
                    // Keys without a handler are ignored, so unknown fields do not fail the
                    // analysis; a repeated key overwrites the earlier value.
                    if (_soapAnswerHandlers.ContainsKey(currentField.key))
                    {
                        _soapAnswerHandlers[currentField.key](currentField.value);
                    }
                }
                // Only the access medium type decides success; absent speed keys simply leave the
                // speeds at 0. Example: an answer holding only access_up_speed="1000" yields
                // false.
                return !string.IsNullOrEmpty(AccessMediumType);
            }
            catch (Exception)
            {
                // Any exception from a handler, or a null entry in the array, gives an
                // unsuccessful result with no error code set.
                return false;
            }
        }

        public Boolean WasAnalysisSuccessful()
        {
            return _wasSuccessful;
        }

        public BandwidthAnalysisError GetAnalysisError()
        {
            return _error;
        }

        public string AccessMediumType
        {
            get;
            set;
        }

        public long UpstreamSpeed
        {
            get;
            set;
        }

        public long DownStreamSpeed
        {
            get;
            set;
        }

        public bool FastPathEnabled
        {
            get;
            set;
        }
    }
}
