/*
 * Holds the record-mode settings that the worker downloads and tells listeners when the attempt is
 * over. Initialize asks RecordModeWorker to fetch the settings from the known web link. On success
 * it copies the worker's seven values here and also publishes the events base link to
 * ConstantValuesProvider. RecordModeWorker must be set before Initialize is called.
 */
using System;

namespace AlraLioCore
{
    /// <summary>
    /// The record-mode settings under the names the logger and cache read.
    /// </summary>
    internal sealed class RecordModeConfig : IRecordModeConfig
    {
        public event Action<object> RecordModeInitialized;

        public IRecordModeWorker RecordModeWorker { get; set; }

        public bool Initialized { get; private set; }

        public string BaseEventWebLink { get; private set; }

        public bool RecordModeEnabled { get; private set; }

        public bool DisableSdk { get; private set; }

        public int EventsInChunk { get; private set; }

        public bool EnabledEventsScreenshots { get; private set; }

        public string EventsScreenshotsUrl { get; private set; }

        public long UpdateSettingsTimeSpan { get; private set; }

        /// <summary>
        /// Downloads the settings, then always raises RecordModeInitialized: the logger starts
        /// sending only from that event, also when the download failed.
        /// </summary>
        public void Initialize()
        {
            try
            {
                // When the download returns false, nothing is copied, so every property keeps its
                // earlier value (the type defaults on a first call) while Initialized still
                // becomes true.
                if (RecordModeWorker.DownloadRecordModeConfig(KnownSendersConfig.RecordModeConfigWebLink))
                {
                    DisableSdk = RecordModeWorker.DisableSdk;
                    RecordModeEnabled = RecordModeWorker.RecordMode;
                    BaseEventWebLink = RecordModeWorker.EventsBaseUrl;
                    EventsInChunk = RecordModeWorker.EventsInChunk;
                    EnabledEventsScreenshots = RecordModeWorker.EventsScreenshots;
                    EventsScreenshotsUrl = RecordModeWorker.EventsScreenshotPUTUrl;
                    UpdateSettingsTimeSpan = RecordModeWorker.RevalidateRecordModeConfig;
                    ConstantValuesProvider.RecordModeBaseEventWebLink = BaseEventWebLink;
                }
            }
            finally
            {
                // Set in finally, so it turns true even when the worker throws; the exception
                // still propagates after the handler has run.
                Initialized = true;
                // The handler is read into a local, so a listener removed between the null check
                // and the call cannot cause a null invocation.
                var handler = RecordModeInitialized;
                if (handler != null)
                {
                    handler(this);
                }
            }
        }
    }
}
