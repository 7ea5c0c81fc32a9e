/*
 * Declares the worker that downloads a record-mode config from a URL with an HTTP helper and
 * exposes the downloaded values.
 */
using AlraLioCore.Helpers;

namespace AlraLioCore
{

    public interface IRecordModeWorker
    {
        IHttpWebHelper HttpWebHelper { get; set; }

        bool DisableSdk { get; }

        bool RecordMode { get; }

        string EventsBaseUrl { get; }
        int EventsInChunk { get; }
        bool EventsScreenshots { get; }
        string EventsScreenshotPUTUrl { get; }

        long RevalidateRecordModeConfig { get; }

        bool DownloadRecordModeConfig(string url);
    }
}
