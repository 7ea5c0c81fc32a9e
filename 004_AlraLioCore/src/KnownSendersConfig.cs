namespace AlraLioCore
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Runtime.Serialization;
    using System.Text;
    using AlraLioCore.Helpers;

    /// <summary>
    /// Configuration for known senders.
    /// </summary>
    internal sealed class KnownSendersConfig : IKnownSendersConfig
    {
        /// <summary>
        /// The lock for synchronizing.
        /// </summary>
        private readonly object _lockObj = new object();

        /// <summary>
        /// The events Ids collection.
        /// </summary>
        private readonly HashSet<string> _eventsIds = new HashSet<string>();

        /// <summary>
        /// Gets or sets htpp web helper.
        /// </summary>
        public IHttpWebHelper HttpWebHelper { get; set; }

        /// <summary>
        /// Gets a copy of the event ids collection, taken under the lock.
        /// </summary>
        public HashSet<string> EventsIds
        {
            get
            {
                HashSet<string> res;
                lock (_lockObj)
                {
                    // Returns a copy, so callers can iterate without holding the lock.
                    res = new HashSet<string>(_eventsIds);
                }

                return res;
            }
        }

        /// <summary>
        /// Gets web link for the known sender events ids.
        /// </summary>
        public static string KnownSenderEventsIdsWebLink
        {
            get { return string.Format("http://{0}.rckey.analytics.example/{0}/config/data.json.gz", ConstantValuesProvider.ProductKey); }
        }

        /// <summary>
        /// Gets web link for the record-mode settings (JSON, see RecordModeWorker).
        /// </summary>
        public static string RecordModeConfigWebLink
        {
            get { return string.Format("http://{0}.rckey.analytics.example/{0}/config/recordmode.json", ConstantValuesProvider.ProductKey); }
        }

        /// <summary>
        /// Initializes current config with data received over http protocol.
        /// </summary>
        public void InitializeEventsIds()
        {
            if (HttpWebHelper == null)
            {
                throw new InvalidOperationException("HttpWebHelper == null");
            }

            // Download, unzip, parse and cast failures of the listed types leave the existing ids
            // unchanged; other exceptions propagate.
            try
            {
                byte[] fileData = HttpWebHelper.DownloadFileData(KnownSenderEventsIdsWebLink);
                byte[] unzipped = ZipHelper.UnzipData(fileData);
                IJsonParser json = new JsonParser();
                json.ParseString(Encoding.UTF8.GetString(unzipped));

                // If the key is missing, the set stays as it was.
                if (json.JsonObjectsCollection.ContainsKey("knownEventId"))
                {
                    var knownEventIds = (System.Collections.ICollection)json.JsonObjectsCollection["knownEventId"];
                    lock (_lockObj)
                    {
                        // Ids are only ever added, so repeated calls accumulate. Numbers are
                        // stored as their long or double text.
                        foreach (var eventId in knownEventIds)
                        {
                            _eventsIds.Add(eventId.ToString());
                        }
                    }
                }
            }
            catch (WebException)
            {
            }
            catch (InvalidCastException)
            {
            }
            catch (SerializationException)
            {
            }
            catch (InvalidDataException)
            {
            }
        }
    }
}
