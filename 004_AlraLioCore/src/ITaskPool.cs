/*
 * Declares a task runner that runs ThreadStart delegates synchronously or asynchronously and waits
 * for all of them. It reports failures through an event and a flag.
 */
using System;
using System.Threading;

namespace AlraLioCore
{
    /// <summary>
    /// Interface ITaskPool
    /// </summary>
    public interface ITaskPool
    {
        event Action<EventArgs> OnTaskFailed;

        bool HasFailedTasks { get; }

        void RunSync(ThreadStart action);

        void RunAsync(ThreadStart action, bool isWaitable = true, ThreadPriority priority = ThreadPriority.Normal);

        void WaitAllTasks();
    }
}
