/*
 * Sends queued event tasks on one pool thread at a time. Enqueue and Start each ask for a pass. A
 * pass walks the list in order, removes tasks that return true and steps past those that return
 * false. When the pass ends, a one-shot timer schedules another pass for whatever remains. All
 * shared state is guarded by _lock, which is also the monitor that WaitTasks sleeps on and that
 * each change pulses.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace AlraLioCore
{
    /// <summary>
    /// Holds send tasks until Start, then runs them one at a time in the order they came; a task
    /// that returns false stays queued and is tried again after SendEventsTimeout.
    /// </summary>
    internal sealed class SendEventTaskQueue : ISendEventTaskQueue
    {
        private sealed class QueuedTask
        {
            public SendTask Task;
            public bool Tried;
        }

        private readonly object _lock = new object();
        private readonly List<QueuedTask> _tasks = new List<QueuedTask>();
        private Timer _retryTimer;
        private bool _started;
        /// <summary>
        /// True while a pass is queued or running, so at most one pass exists at any time.
        /// </summary>
        private bool _running;

        public ITaskPool TaskPool { get; set; }

        public void Start()
        {
            lock (_lock)
            {
                _started = true;
            }
            _RunPass();
        }

        public void Enqueue(SendTask task)
        {
            lock (_lock)
            {
                _tasks.Add(new QueuedTask { Task = task });
            }
            _RunPass();
        }

        /// <summary>
        /// Waits at most timeout ms (-1: no limit) until each task queued now has been tried once.
        /// </summary>
        public void WaitTasks(int timeout)
        {
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeout);
            lock (_lock)
            {
                var waited = _tasks.ToArray();
                foreach (QueuedTask task in waited)
                {
                    // Stop clears _started, so a Stop during the wait ends it. A task that was
                    // sent and removed still shows Tried, because the snapshot keeps its
                    // reference.
                    while (_started && !task.Tried)
                    {
                        // Example: with a timeout of 500 and 320 ms already gone, the next wait
                        // gets 180 ms; a negative timeout waits without limit.
                        int left = timeout < 0 ? Timeout.Infinite : (int)Math.Max(0, (deadline - DateTime.UtcNow).TotalMilliseconds);
                        // Monitor.Wait releases _lock while sleeping, which lets _Pass take the
                        // lock and pulse.
                        if (left == 0 || !Monitor.Wait(_lock, left))
                        {
                            return;
                        }
                    }
                }
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _started = false;
                if (_retryTimer != null)
                {
                    _retryTimer.Dispose();
                    _retryTimer = null;
                }
                Monitor.PulseAll(_lock);
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void _RunPass()
        {
            lock (_lock)
            {
                if (!_started || _running || _tasks.Count == 0)
                {
                    return;
                }
                _running = true;
            }
            // The lock is released before RunAsync, and _running stays true until _EndPass, so a
            // call made in between returns early.
            TaskPool.RunAsync(_Pass, true, ThreadPriority.Normal);
        }

        /// <summary>
        /// Tries every queued task once, in order, removing those that succeed.
        /// </summary>
        private void _Pass()
        {
            int index = 0;
            bool ended = false;
            try
            {
                while (true)
                {
                    QueuedTask task;
                    lock (_lock)
                    {
                        // Checked again on each step. A Stop ends the pass before the next task,
                        // and tasks enqueued during the pass are reached because Count is read
                        // anew.
                        if (!_started || index >= _tasks.Count)
                        {
                            ended = true;
                            _EndPass();
                            return;
                        }
                        task = _tasks[index];
                    }

                    // Runs outside the lock, so a slow send does not block Enqueue, WaitTasks or
                    // Stop.
                    bool sent = task.Task();

                    lock (_lock)
                    {
                        task.Tried = true;
                        if (sent)
                        {
                            // Removing shifts the later tasks down one place, so index stays where
                            // it is to reach the next task.
                            _tasks.Remove(task);
                        }
                        else
                        {
                            index++;
                        }
                        Monitor.PulseAll(_lock);
                    }
                }
            }
            finally
            {
                // Reached only when an exception leaves the loop; _running is reset here so that
                // later passes can still start.
                if (!ended)
                {
                    lock (_lock)
                    {
                        _EndPass();
                    }
                }
            }
        }

        /// <summary>
        /// Called under the lock: what is left is tried again after SendEventsTimeout.
        /// </summary>
        private void _EndPass()
        {
            _running = false;
            if (_started && _tasks.Count > 0 && _retryTimer == null)
            {
                // The period Timeout.Infinite makes the timer fire once, after SendEventsTimeout;
                // the null check keeps only one timer pending.
                _retryTimer = new Timer(_Retry, null, ConstantValuesProvider.SendEventsTimeout, Timeout.Infinite);
            }
            Monitor.PulseAll(_lock);
        }

        private void _Retry(object state)
        {
            lock (_lock)
            {
                // The timer is cleared first, so the coming pass can create a fresh one if it ends
                // with tasks left.
                if (_retryTimer != null)
                {
                    _retryTimer.Dispose();
                    _retryTimer = null;
                }
            }
            _RunPass();
        }
    }
}
