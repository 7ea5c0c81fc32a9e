/*
 * Buffers analytics events on disk and hands them to a send queue. ChunkSerializer streams chunk
 * events into one open file per batch: AddEventToCache opens the batch on its first event, and
 * FlushEventsToQueue closes it, reads the file back, compresses it with ZipHelper and enqueues a
 * SendTask that posts it and deletes the file on success. Events kept separately go one per file
 * into NoChunkStorage and are read back by GetSavedWebEvents, while SendSavedData re-queues chunk
 * files still in Storage. All storage access goes through the sync object given to
 * InitializeStorage, which must be called before any other storage method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Text;

using AlraLioCore.Helpers;
using AlraLioCore.WebEvent;

namespace AlraLioCore
{
    sealed class CacheWorker : ICacheWorker, IDisposable
    {
        public IChunkSerializer ChunkSerializer { get; set; }

        public IHttpWebHelper HttpWebHelper { get; set; }

        public IStorage Storage { get; set; }

        public IStorage NoChunkStorage { get; set; }

        public IRecordModeConfig RecordModeConfig { get; set; }

        public ISendEventTaskQueue SendEventTaskQueue { get; set; }

        public IWebEventJsonReader WebEventJsonReader { get; set; }

        /// <summary>
        /// Bytes written so far to the open chunk file. It is 0 when no session is open, because
        /// StreamLength reports 0 whenever the serializer cannot write.
        /// </summary>
        public long CacheSize
        {
            get
            {
                return ChunkSerializer.StreamLength;
            }
        }

        /// <summary>
        /// True when record mode asks for a fixed batch size and that many events are buffered, or
        /// when the file has reached SizeLimit in any mode. For example, EventsInChunk 20 with 20
        /// events cached gives true, and so does any mode at 32768 bytes. An EventsInChunk of 0
        /// disables the count rule.
        /// </summary>
        public bool IsRequestReadyForSend
        {
            get
            {
                return (RecordModeConfig.RecordModeEnabled &&
                        RecordModeConfig.EventsInChunk > 0 &&
                        EventsInCache >= RecordModeConfig.EventsInChunk) || CacheSize >= ConstantValuesProvider.SizeLimit;
            }
        }

        public bool CanSendScreenShot
        {
            get
            {
                return RecordModeConfig.RecordModeEnabled && RecordModeConfig.EnabledEventsScreenshots; 
            }
        }

        /// <summary>
        /// Count of events in the current chunk. It reads 0 while the serializer has no writable
        /// stream, that is, before any session and after FlushEventsToQueue disposes it, so the
        /// next AddEventToCache starts a new chunk.
        /// </summary>
        public long EventsInCache
        {
            get
            {
                if (!ChunkSerializer.CanSerialize)
                {
                    return 0;
                }
                return _eventsInCache;
            }
            private set
            {
                _eventsInCache = value;
            }
        }

        /// <summary>
        /// Shared lock around all Storage and NoChunkStorage access. WaitOne(-1) waits with no
        /// timeout, and each wait is paired with Release in a finally block.
        /// </summary>
        private ISyncObject _storageSync;
        private long _eventsInCache;

        public void InitializeStorage(ISyncObject syncObject)
        {
            _storageSync = syncObject;
        }
        
        /// <summary>
        /// Queues every valid chunk file in Storage for sending, oldest first by the numeric name
        /// prefix. The lock is held while files are read and validated and is released on return,
        /// so each queued task takes the lock again for its own delete.
        /// </summary>
        public void SendSavedData()
        {
            try
            {
                _storageSync.WaitOne(-1);

                string[] projects = Storage.GetCachedFiles();

                // Returning inside the try still runs the finally, so the lock is also released
                // when there are no files.
                if (projects.Length == 0)
                    return;

                Array.Sort(projects, new CachedNamesComparer());

                byte[] data;

                for (int i = 0; i < projects.Length; i++)
                {
                    try
                    {
                        data = Storage.Read(projects[i]);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // A file that cannot be read gets its permissions lowered and one more
                        // read. If that still fails, the file is skipped and left on disk.
                        try
                        {
                            Storage.SetLowSecurityFilePermissions(projects[i]);
                            data = Storage.Read(projects[i]);
                        }
                        catch (UnauthorizedAccessException) { continue; }
                        catch (IOException){  continue;  }
                    }

                    // Files whose text does not parse as JSON are deleted instead of queued.
                    if (!ValidateSavedFileData(data))
                    {
                        Storage.RemoveFromStorage(projects[i]);
                        continue;
                    }

                    byte[] zippedData = ZipHelper.ZipData(data);
                    // Copied to a local because the lambda runs later, and a captured loop index
                    // would by then have moved on. Each task gets its own file name.
                    var fileName = projects[i];
                    SendEventTaskQueue.Enqueue(new SendTask(
                            () =>
                            {
                                // The task deletes the file only after a successful post and
                                // reports the outcome through its return value. On failure the
                                // file stays in Storage.
                                if (SendEvents(zippedData))
                                {
                                    try
                                    {
                                        _storageSync.WaitOne(-1);
                                        Storage.RemoveFromStorage(fileName);
                                    }
                                    finally
                                    {
                                        _storageSync.Release();
                                    }
                                    return true;
                                }
                                return false;
                            }
                        ));
                }
            }
            finally
            {
                _storageSync.Release();
            }
        }

        /// <summary>
        /// Posts compressed data to ConstantValuesProvider.EventWebLink. Network, socket and format
        /// errors yield false; any other exception propagates to the caller.
        /// </summary>
        public bool SendEvents(byte[] eventsZippedData)
        {
            if (eventsZippedData == null)
            {
                throw new ArgumentNullException("eventsZippedData");
            }

            try
            {
                HttpWebHelper.PostZipData(ConstantValuesProvider.EventWebLink, eventsZippedData, Encoding.UTF8);
            }
            catch (WebException)
            {
                return false;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads every separately stored event into the caller's dictionary, keyed by file name and
        /// taken in numeric name order. Dictionary.Add throws if a name is already present. Files
        /// for which the reader returns null are skipped and stay on disk.
        /// </summary>
        public void GetSavedWebEvents(ref Dictionary<string, WebEvent.WebEvent> webEventsData)
        {
            try
            {
                _storageSync.WaitOne(-1);
                var dataFileNames = NoChunkStorage.GetCachedFiles();
                Array.Sort(dataFileNames, new CachedNamesComparer());

                if (dataFileNames.Length != 0)
                {
                    foreach (string eventFileName in dataFileNames)
                    {
                        byte[] savedByteData;
                        try
                        {
                            savedByteData = NoChunkStorage.Read(eventFileName);
                        }
                        catch (FileNotFoundException) //в случае если событие Close app завершилось по записи в NoChunk, быстрее чем по записи Chunk файла, файл будет еще не создан
                        {
                            continue;
                        }
                        
                        string savedJsonData = Encoding.UTF8.GetString(savedByteData);
                        var webEvent = WebEventJsonReader.ReadEvent(savedJsonData);
                        if (webEvent != null)
                        {
                            webEventsData.Add(eventFileName, webEvent);
                        }
                    }
                }
            }
            finally
            {
                _storageSync.Release();
            }
        }

        /// <summary>
        /// Takes a file name as produced by NoChunkStorage, such as a key from GetSavedWebEvents,
        /// and removes that file under the lock.
        /// </summary>
        public void DeleteFromNoChunkCache(string fileName)
        {
            try
            {
                _storageSync.WaitOne(-1);
                NoChunkStorage.RemoveFromStorage(fileName);
            }
            finally
            {
                _storageSync.Release();
            }
        }

        /// <summary>
        /// Header written at the top of each new chunk file. It must be set before the first
        /// AddEventToCache, because StartSerialize rejects a null chunk.
        /// </summary>
        public WebEventChunk Chunk { get; set; }

        public void AddEventToCache(WebEvent.WebEvent webEvent)
        {
            if(webEvent == null)
                throw new ArgumentNullException("webEvent");

            try
            {
                _storageSync.WaitOne(-1);
                // First event of a batch: open a new file and write the Chunk header before the
                // event goes into its events array.
                if (EventsInCache == 0)
                {
                    ChunkSerializer.StartSerialize(Chunk, Storage);
                }
                ChunkSerializer.AddEvent(webEvent);
                ++EventsInCache;
            }
            finally
            {
                _storageSync.Release();
            }
        }

        /// <summary>
        /// Writes one event to a fresh NoChunkStorage file through a separate ChunkSerializer, so
        /// any open chunk session is left undisturbed.
        /// </summary>
        public void AddNoChunkEventToCache(WebEvent.WebEvent webEvent)
        {
            if(webEvent == null)
                throw new ArgumentNullException("webEvent");

            try
            {
                _storageSync.WaitOne(-1);

                string fileName = NoChunkStorage.GenerateName();
                Stream fileStream = NoChunkStorage.GetStreamForEventsStorage(fileName);
                using (var serializer = new ChunkSerializer())
                {
                    serializer.SerializeEvent(fileStream, webEvent);
                }
            }
            finally
            {
                _storageSync.Release();
            }
        }

        /// <summary>
        /// Closes the current chunk and queues its upload. The counter is reset, and the file is
        /// finished, released and read back while the lock is held; compression and enqueueing
        /// happen after release. With no buffered events it returns without queuing anything.
        /// </summary>
        public void FlushEventsToQueue()
        {
            string savedFile;
            byte[] widgetData;

            try
            {
                _storageSync.WaitOne(-1);

                if (EventsInCache == 0)
                    return;

                EventsInCache = 0;

                // EndSerialize closes the events array and root object and returns the file name.
                // Dispose then drops the stream, so CanSerialize turns false and EventsInCache
                // reads 0.
                savedFile = ChunkSerializer.EndSerialize();
                ChunkSerializer.Dispose();
                Storage.SetLowSecurityFilePermissions(savedFile);
                widgetData = Storage.Read(savedFile);
            }
            finally
            {
                _storageSync.Release();
            }

            byte[] widgetDataZip = ZipHelper.ZipData(widgetData);
            SendEventTaskQueue.Enqueue(new SendTask(
                    () =>
                    {
                        // On success the sent file is deleted under the lock; otherwise it stays
                        // in Storage, where SendSavedData can find it.
                        if(SendEvents(widgetDataZip))
                        {
                            try
                            {
                                _storageSync.WaitOne(-1);
                                Storage.RemoveFromStorage(savedFile);
                            }
                            finally
                            {
                                _storageSync.Release();
                            }
                            return true;
                        }
                        return false;
                    }
                ));
        }

        /// <summary>
        /// Decodes the bytes as UTF-8 and treats them as valid when JsonParser does not throw
        /// SerializationException. Any other exception from the parser propagates.
        /// </summary>
        public bool ValidateSavedFileData(byte[] fileDataBytes)
        {
            if (fileDataBytes == null)
            {
                throw new ArgumentNullException("fileDataBytes");
            }

            IJsonParser parser = new JsonParser();
            string fileData = Encoding.UTF8.GetString(fileDataBytes);
            try
            {
                parser.ParseString(fileData);
            }
            catch (SerializationException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disposes the queue, the serializer and the sync object. The first two are set to null,
        /// so a second Dispose skips them.
        /// </summary>
        public void Dispose()
        {
            if (SendEventTaskQueue != null)
            {
                SendEventTaskQueue.Dispose();
                SendEventTaskQueue = null;
            }
            if(ChunkSerializer != null)
            {
                ChunkSerializer.Dispose();
                ChunkSerializer = null;
            }
            if (_storageSync != null)
            {
                _storageSync.Dispose();
            }
        }
    }
}
