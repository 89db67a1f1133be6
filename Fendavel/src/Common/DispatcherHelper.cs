using System;
using System.Windows.Threading;

namespace Common
{
    /// <summary>
    /// Delegate for accessing functions in the UI-Thread
    /// </summary>
    /// <param name="act">Action to execute </param>
    public delegate void DoOnDispatcherDelegate(Action act);
    /// <summary>
    /// Helper for lamba-/linq-style dispatchercreation
    /// </summary>
    public static class DispatcherHelper
    {
        /// <summary>
        /// Create a dispatchersafe access-Interface
        /// </summary>
        /// <param name="dispatcher">Dispatcher of the current gui thread</param>
        /// <param name="prio">Dispatcher's priority for lambdagui invokes</param>
        /// <returns>function to execute ui-access functions with</returns>
        public static DoOnDispatcherDelegate CreateDoOnDispatcher(Dispatcher dispatcher,
                                                                  DispatcherPriority prio)
        {
            // BeginInvoke only queues the action and returns at once; exceptions surface on the
            // dispatcher thread.
            return (act) => { dispatcher.BeginInvoke(prio, act); };
        }
    }
}
