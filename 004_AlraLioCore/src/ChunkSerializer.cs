/*
 * Writes events as JSON into storage files. A session runs StartSerialize, which opens a file from
 * the given storage, writes the chunk header and leaves an events array open. AddEvent is then
 * called once per event, and EndSerialize closes the array and root object and returns the file
 * name. Dispose releases the session so the next StartSerialize can begin. SerializeEvent writes a
 * single event object to another stream without ending the open session.
 */
using System;
using System.IO;
using AlraLioCore.Helpers;

using JsonSerializer = AlraLioCore.Helpers.JsonSerializer;

namespace AlraLioCore
{
    sealed class ChunkSerializer : IChunkSerializer
    {
        # region Fields

        /// <summary>
        /// Writer for the open session; SerializeEvent swaps it out temporarily.
        /// </summary>
        private JsonSerializer _jsonSerializer;
        /// <summary>
        /// Stream of the open session file. It is null outside a session, which makes CanSerialize
        /// false.
        /// </summary>
        private Stream _innerStream;

        /// <summary>
        /// Header of the open session. Together with _innerStream it lets StartSerialize detect an
        /// unfinished session.
        /// </summary>
        private WebEvent.WebEventChunk _chunk;

        # endregion

        # region IDisposable

        /// <summary>
        /// Disposes the writer and drops the stream and chunk references, which lets StartSerialize
        /// run again.
        /// </summary>
        public void Dispose()
        {
            if (_jsonSerializer != null)
            {
                _jsonSerializer.Dispose();
                _innerStream = null;
                _chunk = null;
            }
        }

        # endregion

        # region Properties

        /// <summary>
        /// True only while a session or a SerializeEvent call holds a writable stream.
        /// </summary>
        public bool CanSerialize
        {
            get { return _innerStream != null && _innerStream.CanWrite; }
        }

        /// <summary>
        /// Current file length in bytes, which CacheWorker compares against SizeLimit; 0 outside a
        /// session.
        /// </summary>
        public long StreamLength
        {
            get
            {
                if (!CanSerialize)
                {
                    return 0;
                }

                return _innerStream.Length;
            }
        }

        /// <summary>
        /// Name of the open session file; EndSerialize clears it and returns it.
        /// </summary>
        public String CachedFileName { get; private set; }

        # endregion

        # region IChunkSerializer

        /// <summary>
        /// Opens a new session. The checks come first: a second call before Dispose throws
        /// InvalidOperationException, and null arguments throw ArgumentNullException. Only after
        /// that is a file name generated and its stream opened.
        /// </summary>
        public void StartSerialize(WebEvent.WebEventChunk chunk, IStorage storage)
        {
            if (_innerStream != null || _chunk != null)
            {
                throw new InvalidOperationException("Unfinished serialization session");
            }
            if (chunk == null)
            {
                throw new ArgumentNullException("chunk");
            }
            if (storage == null)
            {
                throw new ArgumentNullException("storage");
            }

            // Releases any writer left from an earlier session before a new one is created.
            Dispose();
            CachedFileName = storage.GenerateName();
            _innerStream = storage.GetStreamForEventsStorage(CachedFileName);

            // StreamWriter defaults to UTF-8 without a byte order mark, which matches the UTF-8
            // decoding CacheWorker uses when it reads files back.
            _jsonSerializer = new JsonSerializer(new StreamWriter(_innerStream));
            _chunk = chunk;

            // The root object opened here stays open until EndSerialize, as does the events array
            // that the header ends with.
            _jsonSerializer.WriteStartObject();
            _SerializeChunk(_chunk);
        }

        /// <summary>
        /// Closes the events array, then the root object, and returns the session's file name. It
        /// neither disposes the writer nor closes the stream; CacheWorker calls Dispose next.
        /// </summary>
        public string EndSerialize()
        {
            string ret = CachedFileName;

            CachedFileName = null;

            _ValidateStream();
            _jsonSerializer.WriteEndArray();
            _jsonSerializer.WriteEndObject();

            return ret;
        }

        /// <summary>
        /// Appends one event object to the open events array and throws InvalidOperationException
        /// outside a session.
        /// </summary>
        public void AddEvent(WebEvent.WebEvent webEvent)
        {
            if (webEvent == null)
            {
                throw new ArgumentNullException("webEvent");
            }

            _ValidateStream();
            _SerializeEvent(webEvent);
        }

        /// <summary>
        /// Writes one event as a standalone object to the given stream, outside any chunk session,
        /// and closes the stream; the session's stream and serializer are kept.
        /// </summary>
        public void SerializeEvent(Stream stream, WebEvent.WebEvent webEvent)
        {
            // Saves the session's stream and writer so they can be restored after the one-off
            // write.
            Stream sessionStream = _innerStream;
            JsonSerializer sessionSerializer = _jsonSerializer;
            _innerStream = stream;
            _jsonSerializer = new JsonSerializer(new StreamWriter(_innerStream));
            _SerializeEvent(webEvent);
            // The temporary writer is disposed before the session's references are put back.
            _jsonSerializer.Dispose();
            _innerStream = sessionStream;
            _jsonSerializer = sessionSerializer;
        }

        private void _ValidateStream()
        {
            if (!CanSerialize)
            {
                throw new InvalidOperationException("invalid Stream");
            }
        }

        # endregion

        # region private methods

        /// <summary>
        /// Writes the chunk header fields in a fixed order and omits optional values that are null,
        /// empty or not positive. It ends by opening the events array that AddEvent fills and
        /// EndSerialize closes. Localization and CoreSettings are read without null checks, so the
        /// chunk must carry both.
        /// </summary>
        private void _SerializeChunk(WebEvent.WebEventChunk chunk)
        {
            _ValidateStream();

            _jsonSerializer.WriteProperty("deviceId", chunk.DeviceId);
            if (!String.IsNullOrEmpty(chunk.SessionId))
            {
                _jsonSerializer.WriteProperty("sessionId", chunk.SessionId);
            }

            _jsonSerializer.WritePropertyName("localization");
            _jsonSerializer.WriteStartObject();
            _jsonSerializer.WriteProperty("system", chunk.Localization.System);
            _jsonSerializer.WriteProperty("application", chunk.Localization.Application);
            _jsonSerializer.WriteEndObject();

            _jsonSerializer.WriteProperty("bundleId", chunk.BundleId);

            _jsonSerializer.WriteProperty("productKey", chunk.ProductKey);
            _jsonSerializer.WriteProperty("productBuildNumber", chunk.ProductBuildNumber);
            _jsonSerializer.WriteProperty("productVersion", chunk.ProductVersion);
            _jsonSerializer.WriteProperty("SDKVersion", chunk.SDKVersion);

            _jsonSerializer.WriteProperty("userId", chunk.UserId);

            _jsonSerializer.WriteProperty("launchCount", chunk.CoreSettings.LaunchCount);

            // The hardware block is written only when present, and inside it each field appears
            // only if set; for example, a StorageSize of 0 leaves storageSize out.
            if (chunk.HardwareInfo != null)
            {
                _jsonSerializer.WritePropertyName("hardwareInfo");
                _jsonSerializer.WriteStartObject();

                if (!String.IsNullOrEmpty(chunk.HardwareInfo.HardwareType))
                    _jsonSerializer.WriteProperty("hardwareType", chunk.HardwareInfo.HardwareType);
                if (!String.IsNullOrEmpty(chunk.HardwareInfo.OsVersion))
                    _jsonSerializer.WriteProperty("osVersion", chunk.HardwareInfo.OsVersion);
                if (chunk.HardwareInfo.StorageSize > 0)
                    _jsonSerializer.WriteProperty("storageSize", chunk.HardwareInfo.StorageSize);
                if (chunk.HardwareInfo.MemorySize > 0)
                    _jsonSerializer.WriteProperty("memorySize", chunk.HardwareInfo.MemorySize);

                // One object per screen; a null or empty array writes no screenSize key at all.
                if (chunk.HardwareInfo.ScreenSize != null && chunk.HardwareInfo.ScreenSize.Length > 0)
                {
                    _jsonSerializer.WritePropertyName("screenSize");
                    _jsonSerializer.WriteStartArray();
                    foreach (WebEvent.ChunkScreenInfo screenInfo in chunk.HardwareInfo.ScreenSize)
                    {
                        _jsonSerializer.WriteStartObject();

                        _jsonSerializer.WriteProperty("height", screenInfo.height);
                        _jsonSerializer.WriteProperty("width", screenInfo.width);
                        _jsonSerializer.WriteProperty("screenDPI", screenInfo.screenDPI);
                        _jsonSerializer.WriteEndObject();
                    }
                    _jsonSerializer.WriteEndArray();
                }

                if (!String.IsNullOrEmpty(chunk.HardwareInfo.DefaultBrowserName))
                    _jsonSerializer.WriteProperty("defaultBrowserName", chunk.HardwareInfo.DefaultBrowserName);

                if (!String.IsNullOrEmpty(chunk.HardwareInfo.CPUType))
                    _jsonSerializer.WriteProperty("CPUType", chunk.HardwareInfo.CPUType);

                if (!String.IsNullOrEmpty(chunk.HardwareInfo.DeviceType))
                    _jsonSerializer.WriteProperty("deviceType", chunk.HardwareInfo.DeviceType);

                _jsonSerializer.WriteEndObject();
            }

            // Null entries are skipped, and an unnamed variable is written with its value only.
            if (chunk.CustomVariables != null && chunk.CustomVariables.Count > 0)
            {
                _jsonSerializer.WritePropertyName("customVariables");
                _jsonSerializer.WriteStartArray();
                foreach (var variable in chunk.CustomVariables)
                {
                    if (variable == null)
                        continue;
                        
                    _jsonSerializer.WriteStartObject();

                    if (!String.IsNullOrEmpty(variable.Name))
                        _jsonSerializer.WriteProperty("name", variable.Name);
                    _jsonSerializer.WriteProperty("value", variable.Value);
                    
                    _jsonSerializer.WriteEndObject();
                }
                _jsonSerializer.WriteEndArray();
            }

            _jsonSerializer.WritePropertyName("events");
            _jsonSerializer.WriteStartArray();
        }

        /// <summary>
        /// Writes one event object: time and identifiers, the optional sender, then an
        /// eventAdditionalInfo object whose extra fields depend on the event name. AdditionalInfo
        /// is read without a null check, so every event needs one.
        /// </summary>
        private void _SerializeEvent(WebEvent.WebEvent webEvent)
        {
            _ValidateStream();
            _jsonSerializer.WriteStartObject();

            _jsonSerializer.WriteProperty("eventTime", webEvent.EventTime);
            _jsonSerializer.WriteProperty("id", webEvent.Id);
            // previousEventId is left out entirely when null, not written as null.
            if (webEvent.PreviousEventId != null)
            {
                _jsonSerializer.WriteProperty("previousEventId", webEvent.PreviousEventId);
            }
            _jsonSerializer.WriteProperty("uniqueEvent", webEvent.UniqueEvent);
            
            if (webEvent.Sender != null)
            {
                _jsonSerializer.WritePropertyName("sender");
                _jsonSerializer.WriteStartObject();
                _jsonSerializer.WriteProperty("id", webEvent.Sender.Id);
                _jsonSerializer.WriteProperty("eventName", webEvent.Sender.EventName);
                _jsonSerializer.WriteProperty("sourceName", webEvent.Sender.SourceName);
                if (!String.IsNullOrEmpty(webEvent.Sender.WindowTitle))
                    _jsonSerializer.WriteProperty("windowTitle", webEvent.Sender.WindowTitle);
                if (!String.IsNullOrEmpty(webEvent.Sender.HandlerType))
                    _jsonSerializer.WriteProperty("handlerType", webEvent.Sender.HandlerType);
                if (!String.IsNullOrEmpty(webEvent.Sender.OwnerType))
                    _jsonSerializer.WriteProperty("ownerType", webEvent.Sender.OwnerType);
                _jsonSerializer.WriteEndObject();
            }

            _jsonSerializer.WritePropertyName("eventAdditionalInfo");
            _jsonSerializer.WriteStartObject();

            if (!String.IsNullOrEmpty(webEvent.AdditionalInfo.EventName))
            {
                _jsonSerializer.WriteProperty("eventName", webEvent.AdditionalInfo.EventName);
                // Name-specific fields, matched case-sensitively. For example, "SessionStoped"
                // adds sessionTime, while any unlisted name writes only eventName.
                if (String.Compare("ApplicationWillTerminate", webEvent.AdditionalInfo.EventName, StringComparison.Ordinal) == 0)
                {
                    _jsonSerializer.WriteProperty("appUptime", webEvent.AdditionalInfo.AppUptime);
                    _jsonSerializer.WriteProperty("eventsPerUptimeTime", webEvent.AdditionalInfo.EventsPerUptimeTime);
                }
                if (String.Compare("ApplicationDidResignActive", webEvent.AdditionalInfo.EventName, StringComparison.Ordinal) == 0)
                {
                    _jsonSerializer.WriteProperty("appActiveTime", webEvent.AdditionalInfo.AppActiveTime);
                }
                if (String.Compare("SessionStoped", webEvent.AdditionalInfo.EventName, StringComparison.Ordinal) == 0)
                {
                    _jsonSerializer.WriteProperty("sessionTime", webEvent.AdditionalInfo.SessionTime);
                }
                if (String.Compare("ApplicationDidUpdated", webEvent.AdditionalInfo.EventName, StringComparison.Ordinal) == 0)
                {
                    _jsonSerializer.WriteProperty("newProductVersion", webEvent.AdditionalInfo.NewProductVersion);
                    _jsonSerializer.WriteProperty("oldProductVersion", webEvent.AdditionalInfo.OldProductVersion);
                    _jsonSerializer.WriteProperty("newProductBuildNumber", webEvent.AdditionalInfo.NewProductBuildNumber);
                    _jsonSerializer.WriteProperty("oldProductBuildNumber", webEvent.AdditionalInfo.OldProductBuildNumber);
                }
            }

            // Screenshot reference with its cut-out rectangle; once a screenshot exists,
            // CutOutCords is read without a check.
            if (webEvent.AdditionalInfo.Screenshot != null)
            {
                _jsonSerializer.WritePropertyName("screenshot");
                _jsonSerializer.WriteStartObject();
                _jsonSerializer.WriteProperty("screenshotFileName", webEvent.AdditionalInfo.Screenshot.ScreenshotFileName);
                _jsonSerializer.WritePropertyName("cutOutCords");
                _jsonSerializer.WriteStartObject();
                _jsonSerializer.WriteProperty("minX", webEvent.AdditionalInfo.Screenshot.CutOutCords.MinX);
                _jsonSerializer.WriteProperty("minY", webEvent.AdditionalInfo.Screenshot.CutOutCords.MinY);
                _jsonSerializer.WriteProperty("maxX", webEvent.AdditionalInfo.Screenshot.CutOutCords.MaxX);
                _jsonSerializer.WriteProperty("maxY", webEvent.AdditionalInfo.Screenshot.CutOutCords.MaxY);
                _jsonSerializer.WriteEndObject();
                _jsonSerializer.WriteEndObject();
            }

            // These three are written for every event, whatever its name.
            _jsonSerializer.WriteProperty("state", webEvent.AdditionalInfo.State);
            _jsonSerializer.WriteProperty("clickedColumn", webEvent.AdditionalInfo.ClickedColumn);
            _jsonSerializer.WriteProperty("clickedRow", webEvent.AdditionalInfo.ClickedRow);

            if (!String.IsNullOrEmpty(webEvent.AdditionalInfo.SelectedPath))
                _jsonSerializer.WriteProperty("selectedPath", webEvent.AdditionalInfo.SelectedPath);

            // Nested input event details: range, location and windowSize each appear only when
            // non-null, while textLength is always written.
            if (webEvent.AdditionalInfo.Event != null)
            {
                _jsonSerializer.WritePropertyName("event");
                _jsonSerializer.WriteStartObject();

                _jsonSerializer.WriteProperty("modifierFlags", webEvent.AdditionalInfo.Event.ModifierFlags);
                _jsonSerializer.WriteProperty("type", webEvent.AdditionalInfo.Event.Type);

                if (webEvent.AdditionalInfo.Event.Range != null)
                {
                    _jsonSerializer.WritePropertyName("range");
                    _jsonSerializer.WriteStartObject();
                    _jsonSerializer.WriteProperty("min", webEvent.AdditionalInfo.Event.Range.Min);
                    _jsonSerializer.WriteProperty("max", webEvent.AdditionalInfo.Event.Range.Max);
                    _jsonSerializer.WriteProperty("pos", webEvent.AdditionalInfo.Event.Range.Pos);
                    _jsonSerializer.WriteEndObject();
                }

                if (webEvent.AdditionalInfo.Event.Location != null)
                {
                    _jsonSerializer.WritePropertyName("location");
                    _jsonSerializer.WriteStartObject();
                    _jsonSerializer.WriteProperty("x", webEvent.AdditionalInfo.Event.Location.X);
                    _jsonSerializer.WriteProperty("y", webEvent.AdditionalInfo.Event.Location.Y);
                    _jsonSerializer.WriteEndObject();
                }

                if (webEvent.AdditionalInfo.Event.WindowSize != null)
                {
                    _jsonSerializer.WritePropertyName("windowSize");
                    _jsonSerializer.WriteStartObject();
                    _jsonSerializer.WriteProperty("height", webEvent.AdditionalInfo.Event.WindowSize.Height);
                    _jsonSerializer.WriteProperty("width", webEvent.AdditionalInfo.Event.WindowSize.Width);
                    _jsonSerializer.WriteEndObject();
                }
                _jsonSerializer.WriteProperty("textLength", webEvent.AdditionalInfo.Event.TextLength);

                _jsonSerializer.WriteEndObject();
            }

            // The first call closes eventAdditionalInfo, and the second closes the event object
            // opened at the start of this method.
            _jsonSerializer.WriteEndObject();
            _jsonSerializer.WriteEndObject();
        }

        # endregion
    }
}
