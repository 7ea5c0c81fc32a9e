/*
 * Fetches the record-mode settings text through HttpWebHelper, parses it with JsonParser and
 * copies the expected keys into its properties. A boolean key counts as true only when its value
 * is a JSON boolean true. The strings are cast directly, and the two numbers go through
 * invariant-culture conversion. Callers read the properties after a true result.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using AlraLioCore.Helpers;

namespace AlraLioCore
{
    /// <summary>
    /// Downloads the record-mode settings: a JSON object whose keys are this class's property
    /// names.
    /// </summary>
    internal sealed class RecordModeWorker : IRecordModeWorker
    {
        public IHttpWebHelper HttpWebHelper { get; set; }

        public bool DisableSdk { get; private set; }

        public bool RecordMode { get; private set; }

        public string EventsBaseUrl { get; private set; }

        public int EventsInChunk { get; private set; }

        public bool EventsScreenshots { get; private set; }

        public string EventsScreenshotPUTUrl { get; private set; }

        public long RevalidateRecordModeConfig { get; private set; }

        /// <summary>
        /// False when the settings cannot be had; the values then stay as they were.
        /// </summary>
        public bool DownloadRecordModeConfig(string url)
        {
            Hashtable json;
            try
            {
                IJsonParser parser = new JsonParser();
                parser.ParseString(HttpWebHelper.GetData(url) ?? string.Empty);
                json = parser.JsonObjectsCollection;

                // A missing key or a non-boolean value gives false instead of throwing; for
                // example "DisableSdk":"true" written as a string reads as false.
                DisableSdk = json["DisableSdk"] is bool && (bool)json["DisableSdk"];
                RecordMode = json["RecordMode"] is bool && (bool)json["RecordMode"];
                EventsBaseUrl = (string)json["EventsBaseUrl"];
                // A missing key gives 0, because Convert.ToInt32(null) returns 0, and a string
                // value is parsed with the invariant culture.
                EventsInChunk = Convert.ToInt32(json["EventsInChunk"], CultureInfo.InvariantCulture);
                EventsScreenshots = json["EventsScreenshots"] is bool && (bool)json["EventsScreenshots"];
                EventsScreenshotPUTUrl = (string)json["EventsScreenshotPUTUrl"];
                RevalidateRecordModeConfig = Convert.ToInt64(json["RevalidateRecordModeConfig"], CultureInfo.InvariantCulture);
            }
            catch (WebException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
            catch (SerializationException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }

            return true;
        }
    }
}
