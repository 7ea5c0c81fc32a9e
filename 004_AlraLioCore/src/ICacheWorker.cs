/*
 * Declares the internal cache worker. Its collaborators are settable properties: the current
 * chunk, a serializer, an HTTP helper, a chunked and a no-chunk storage, a JSON reader, the
 * record-mode config and a send queue. It reports cache size, event count and readiness, and adds
 * events, flushes them to the queue, validates and resends saved data, and deletes no-chunk files.
 */
using System;
using System.Collections.Generic;
using AlraLioCore.Helpers;
using AlraLioCore.WebEvent;

namespace AlraLioCore
{
    /// <summary>
    /// Interface ICacheWorker
    /// </summary>
    internal interface ICacheWorker : IDisposable
    {
        WebEventChunk Chunk { get; set; }

        IChunkSerializer ChunkSerializer { get; set; }

        IHttpWebHelper HttpWebHelper { get; set; }

        IStorage Storage { get; set; }

        IStorage NoChunkStorage { get; set; }

        IWebEventJsonReader WebEventJsonReader { get; set; }

        IRecordModeConfig RecordModeConfig { get; set; }

        ISendEventTaskQueue SendEventTaskQueue { get; set; }

        long CacheSize { get; }

        long EventsInCache { get; }

        bool IsRequestReadyForSend { get; }

        bool CanSendScreenShot { get; }

        #region Methods

        void InitializeStorage(ISyncObject syncObject);

        void AddEventToCache(WebEvent.WebEvent webEvent);

        void AddNoChunkEventToCache(WebEvent.WebEvent webEvent);

        void FlushEventsToQueue();

        bool ValidateSavedFileData(byte[] fileDataBytes);

        void SendSavedData();

        /// <summary>
        /// The dictionary is passed by ref, so an implementation may fill the caller's instance or
        /// replace it.
        /// </summary>
        void GetSavedWebEvents(ref Dictionary<string, WebEvent.WebEvent> webEventsData);

        void DeleteFromNoChunkCache(string fileName);

        #endregion
    };
}
