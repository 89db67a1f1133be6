/*
 * Keeps a trace factory, rejected by the null check if missing, and defines no other behavior.
 */
using Fendavel.CommonUtils;
using Fendavel.MSystemHlp.OS;
using System.Windows.Threading;

namespace WindowMessages
{
    public class Listener
    {
        private ITraceFactory _tFactory;

        public Listener(ITraceFactory tFactory)
        {
            ParameterTester.TestObjectArgumentsOnNull(tFactory);
            _tFactory = tFactory;
        }
    }
}
