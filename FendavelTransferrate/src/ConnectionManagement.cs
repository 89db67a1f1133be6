/*
 * Holds the sink to notify of connection changes and the trace factory, both checked for null when
 * built; instances come only from Create, since the constructor is private.
 */
using Fendavel.CommonUtils;

namespace Fendavel.Transferrate
{
    public class ConnectionManagement
    {
        private IConnectionChanged _sink;
        private ITraceFactory _tFactory;
        //constructor
        private ConnectionManagement(IConnectionChanged sinkToNotify, ITraceFactory tFactory)
        {
            ParameterTester.TestObjectArgumentsOnNull(sinkToNotify, tFactory);
            _sink = sinkToNotify;
            _tFactory = tFactory;
        }
        public static ConnectionManagement Create(IConnectionChanged sinkToNotify, ITraceFactory tFactory)
        {
            return new ConnectionManagement(sinkToNotify, tFactory);
        }
    }
}
