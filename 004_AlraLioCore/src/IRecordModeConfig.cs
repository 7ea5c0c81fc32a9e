/*
 * Declares record-mode settings read through an IRecordModeWorker. They cover initialization state
 * and its event, a base link, enable and disable flags, events per chunk, screenshot options and a
 * refresh interval.
 */
using System;

namespace AlraLioCore
{
    public interface IRecordModeConfig
    {
        event Action<object> RecordModeInitialized;

        IRecordModeWorker RecordModeWorker { get; set; }

        bool Initialized { get; }

        string BaseEventWebLink { get; }

        bool RecordModeEnabled { get; }

        bool DisableSdk { get; }

        int EventsInChunk { get; }

        bool EnabledEventsScreenshots { get; }

        string EventsScreenshotsUrl { get; }

        long UpdateSettingsTimeSpan { get; }

        void Initialize();
    }
}
