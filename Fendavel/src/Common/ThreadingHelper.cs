using System;
using System.Threading;

namespace Common
{
    /// <summary>
    /// Helper class for easier multithreading
    /// </summary>
    public class ThreadingHelper
    {
        /// <summary>
        /// Do something in its own thread
        /// </summary>
        /// <param name="thingToDo">Action to "async" execute</param>
        public static void DoAsyncInOwnThread(Action thingToDo)
        {
            // The thread is foreground, so it keeps the process alive until done; exceptions in
            // the action are not caught here.
            Thread t = new Thread(() => { thingToDo();});
            t.Start();
        }
    }
}
