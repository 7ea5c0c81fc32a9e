using System;
using System.Collections.Generic;
using System.Threading;

namespace AlraLioCore
{
    /// <summary>
    /// Runs the analytics work; a task that throws is reported and marks the pool as failed
    /// instead of reaching the host application.
    /// </summary>
    public sealed class TaskPool : ITaskPool, IDisposable
    {
        private readonly object _lock = new object();
        private readonly List<Thread> _waitableThreads = new List<Thread>();
        private volatile bool _hasFailedTasks;

        public event Action<EventArgs> OnTaskFailed;

        public bool HasFailedTasks
        {
            get { return _hasFailedTasks; }
        }

        /// <summary>
        /// Runs the action on the calling thread; it may be re-entered from inside another task.
        /// </summary>
        public void RunSync(ThreadStart action)
        {
            _Execute(action);
        }

        public void RunAsync(ThreadStart action, bool isWaitable = true, ThreadPriority priority = ThreadPriority.Normal)
        {
            Thread thread = null;
            thread = new Thread(() =>
            {
                try
                {
                    _Execute(action);
                }
                finally
                {
                    lock (_lock)
                    {
                        _waitableThreads.Remove(thread);
                    }
                }
            })
            {
                IsBackground = true,
                Priority = priority
            };

            if (isWaitable)
            {
                lock (_lock)
                {
                    _waitableThreads.Add(thread);
                }
            }
            thread.Start();
        }

        /// <summary>
        /// Waits for the waitable tasks, also those they start, but never for the calling thread.
        /// </summary>
        public void WaitAllTasks()
        {
            while (true)
            {
                Thread next = null;
                lock (_lock)
                {
                    foreach (Thread thread in _waitableThreads)
                    {
                        if (thread != Thread.CurrentThread)
                        {
                            next = thread;
                            break;
                        }
                    }
                }
                if (next == null)
                {
                    return;
                }
                next.Join();
                lock (_lock)
                {
                    _waitableThreads.Remove(next);
                }
            }
        }

        private void _Execute(ThreadStart action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                new CrashReportManager.CrashReportManager().SaveReportFile(e);
                _hasFailedTasks = true;
                var handler = OnTaskFailed;
                if (handler != null)
                {
                    handler(EventArgs.Empty);
                }
            }
        }

        public void Dispose()
        {
            WaitAllTasks();
        }
    }
}
