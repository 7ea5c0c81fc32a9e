/*
 * Declares the disposable event logger. It holds a chunk factory and the current chunk, starts
 * from EventsLoggerInitData, accepts base, system and custom events, flushes within a timeout and
 * stops. It also exposes its task pool, event count and screenshot readiness.
 */
using System;

namespace AlraLioCore
{
    /// <summary>
    /// Interface IEventsLogger
    /// </summary>
    public interface IEventsLogger : IDisposable
    {
        /// <summary>
        /// Raised with EventArgs; the declaration ties it to analytics being disabled on the server
        /// side.
        /// </summary>
        event Action<EventArgs> AnalyticsDisabledOnServer;

        WebEvent.IChunkFactory ChunkFactory { get; set; }

        WebEvent.WebEventChunk Chunk { get; set; }

        ITaskPool TaskPool { get; }

        long EventsCount { get; }

        bool CanSendScreenshot { get; }

        void StartLogging(EventsLoggerInitData initData);

        void AddBaseEvent(WebEvent.WebEvent baseEvent);

        void AddSystemEvent(WebEvent.WebEvent sysEvent);

        void AddCustomEvent(string eventName);

        void FlushEvents(int timeout);

        void Stop();
    }

}
