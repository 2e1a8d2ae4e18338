using System;
using System.Threading;

namespace FileBadger.Evaluation
{
    /// <summary>
    /// A background run: Execute then Cleanup on a worker thread. Failures and the end are
    /// reported to whoever started it through ExceptionReported and Terminated, on the worker
    /// thread (or the caller's, for a run refused before it started).
    /// </summary>
    internal abstract class ScanTaskBase
    {
        volatile bool terminationRequested;
        Thread worker;

        internal event Action<string> ExceptionReported;
        internal event Action Terminated;

        internal abstract void Execute();

        internal abstract void Cleanup();

        internal virtual void ResetState()
        {
            terminationRequested = false;
            worker = null;
        }

        /// <summary>
        /// Asks the run to stop; it ends at its next check.
        /// </summary>
        internal void Stop()
        {
            terminationRequested = true;
        }

        internal bool IsTerminationRequested()
        {
            return terminationRequested;
        }

        /// <summary>
        /// False when the last start was refused before a worker began.
        /// </summary>
        internal bool IsStarted()
        {
            return worker != null;
        }

        protected void SearchNotifyStarted()
        {
            worker = new Thread(() => { Execute(); Cleanup(); });
            worker.IsBackground = true;
            worker.Start();
        }

        protected void NotifyException(string message)
        {
            ExceptionReported?.Invoke(message);
        }

        protected void NotifyTerminated()
        {
            Terminated?.Invoke();
        }
    }
}
