using System.Diagnostics;

namespace Fendavel.MSystemHlp
{
    /// <summary>
    /// Debug output of the helper libraries, written to the trace listeners.
    /// </summary>
    public static class OutputHelper
    {
        public static void WriteLine(string text)
        {
            Trace.WriteLine(text);
        }
    }
}
