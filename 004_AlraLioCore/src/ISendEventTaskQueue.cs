/*
 * Declares a disposable queue of SendTask delegates, each returning bool, that runs on an
 * ITaskPool.
 */
using System;

namespace AlraLioCore
{
    public delegate bool SendTask();

    internal interface ISendEventTaskQueue : IDisposable
    {
        ITaskPool TaskPool { get; set; }

        void Start();

        void Enqueue(SendTask task);

        void WaitTasks(int timeout);

        void Stop();
    }
}
