using System;
using System.Collections.Generic;
using System.Threading;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.Classes
{
    /// <summary>
    /// Runs work off the UI thread, one queued item at a time in the order queued.
    /// </summary>
    public static class ThreadUtils
    {
        private static readonly object _objLocker = new object();
        private static readonly Queue<Action> _lstQueue = new Queue<Action>();
        private static bool _bRunning;

        /// <summary>
        /// Queues actWork for a background thread. When it ends, actComplete runs, or actError with
        /// the exception it threw; both through ServiceMain.Invoke, on the UI thread when there is
        /// one.
        /// </summary>
        public static void QueueAndInBackground(Action actWork, Action actComplete, Action<Exception> actError)
        {
            Action actItem = () =>
            {
                try
                {
                    actWork();
                }
                catch (Exception excError)
                {
                    if (actError != null)
                        ServiceMain.Invoke(new Action(() => actError(excError)));
                    return;
                }

                if (actComplete != null)
                    ServiceMain.Invoke(actComplete);
            };

            lock (_objLocker)
            {
                _lstQueue.Enqueue(actItem);
                if (_bRunning)
                    return;

                _bRunning = true;
            }

            ThreadPool.QueueUserWorkItem(RunQueue);
        }

        private static void RunQueue(object objState)
        {
            while (true)
            {
                Action actItem;
                lock (_objLocker)
                {
                    if (_lstQueue.Count == 0)
                    {
                        _bRunning = false;
                        return;
                    }
                    actItem = _lstQueue.Dequeue();
                }

                try
                {
                    actItem();
                }
                catch (Exception excError)
                {
                    ServiceLogger.LogError(excError);
                }
            }
        }
    }
}
