/*
 * Runs the subclass's DoWork on its own background thread until OnStop. OnStart clears the stop
 * flag and event before it starts the thread, so a stopped worker can be started again. OnStop
 * sets the flag, wakes the wait and joins the thread. The stopping flag ends the loop, and the
 * event cuts short the wait between passes.
 */
using System;
using System.Threading;

namespace Galtarix.SAL.Common
{
    /// <summary>
    /// A background thread that runs DoWork, then waits the polling interval, until stopped. DoWork
    /// returning true runs it again at once; an exception goes to HandleException.
    /// </summary>
    internal abstract class SABackgroundWorker
    {
        protected TimeSpan m_oPollingInterval;
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        private Thread thread;
        private volatile bool stopping;

        protected SABackgroundWorker(TimeSpan pollingInterval)
        {
            m_oPollingInterval = pollingInterval;
        }

        public void OnStart()
        {
            stopping = false;
            stopEvent.Reset();
            thread = new Thread(Run) { IsBackground = true, Name = GetBackgroundThreadName() };
            thread.Start();
        }

        public void OnStop()
        {
            stopping = true;
            // Setting the event ends a wait that is in progress, so the stop does not sit out the
            // polling interval; Join then blocks until the current DoWork call returns.
            stopEvent.Set();
            thread?.Join();
        }

        protected bool GetIsStopping()
        {
            return stopping;
        }

        protected abstract bool DoWork();

        protected abstract void HandleException(Exception exception);

        protected abstract string GetBackgroundThreadName();

        private void Run()
        {
            while (!stopping)
            {
                bool again = false;
                try
                {
                    again = DoWork();
                }
                catch (Exception exception)
                {
                    HandleException(exception);
                }

                // A failed pass leaves again false, so an exception always waits a full interval
                // before the next try.
                if (!again)
                {
                    stopEvent.WaitOne(m_oPollingInterval);
                }
            }
        }
    }
}
