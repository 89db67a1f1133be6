/*
 * Bandwidth statistics source that always reports zero bytes received and zero bytes sent.
 */
using Fendavel.Transferrate;
using Fendavel.CommonUtils;

namespace TAHMNS.Adaptor
{
    public class DummyStatistics : IGetBandwidthStatistics
    {
        public long GetReceivedBytes()
        {
            return 0;
        }

        public long GetSentBytes()
        {
            return 0;
        }
    }
}
