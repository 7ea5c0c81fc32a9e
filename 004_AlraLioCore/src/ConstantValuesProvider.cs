using System;
using System.Globalization;
using System.IO;

namespace AlraLioCore
{
    /// <summary>
    /// Global configuration values and storage paths shared across the library.
    /// </summary>
    public static class ConstantValuesProvider
    {
        #region Fields

        /// <summary>
        /// Key of product
        /// </summary>
        public static string ProductKey
        {
            get
            {
                return productKey;
            }
            set
            {
                productKey = value;
                if (productKey != null)
                {
                    // Lowercased because the key is used in the upload host name and the storage
                    // folder path.
                    productKey = productKey.ToLower();
                }
            }
        }

        /// <summary>
        /// Unix time
        /// </summary>
        public static double CurrentTime
        {
            get
            {
                // Seconds since 1970-01-01 UTC with a fraction; ticks are 100 ns, so 10,000,000
                // ticks make one second.
                return (DateTime.UtcNow - new DateTime(1970, 1, 1)).Ticks / 10000000.0D;
            }
        }

        /// <summary>
        /// Link for web events
        /// </summary>
        public static String RecordModeBaseEventWebLink { get; set; }
        public static String EventWebLink
        {
            get
            {
                if (!String.IsNullOrEmpty(RecordModeBaseEventWebLink))
                {
                    // The override link must already contain a query string, because localTime is
                    // added with "&".
                    return String.Format("{0}&localTime={1}", RecordModeBaseEventWebLink, CurrentTime.ToString("R", CultureInfo.InvariantCulture));
                }

                // The "R" format keeps the round-trip precision of the time value whatever the
                // current culture.
                return String.Format("http://{0}.v03.events.example?localTime={1}", ProductKey, CurrentTime.ToString("R", CultureInfo.InvariantCulture));
            }
        }

        public static string MachineId 
        {
            get
            {
                return machineId;
            }
            set
            {
                machineId = value;
                if (machineId != null)
                {
                    machineId = machineId.ToLower();
                }
            }
        }

        /// <summary>Company of application</summary>
        public static string CompanyName
        {
            get { return "Torsalor"; }
        }

        /// <summary> Max size of stored of events</summary>
        public const int SizeLimit = 32 * 1024;

        /// <summary>
        /// Name of storage folder for mutex
        /// </summary>
        public const string StorageMutexName = "TorsaLorWinWPF-8D0D3A61-BFB3-4C60-9F5B-48EA699545E9";

        ///<summary>
        /// Name of storage folder for events
        /// </summary>
        public static string StorageFolderName
        {
            get { return "ZBA_events"; }
        }
        ///<summary>
        /// Path to storage without Chunks folder
        /// </summary>
        public static string NoChunkEventsStoragePath
        {
            get
            {
                // These paths are computed once and cached, so ProductKey must be set before the
                // first path is read; a later change has no effect.
                if (String.IsNullOrEmpty(noChunkEventsStoragePath))
                {
                    noChunkEventsStoragePath = Path.Combine(EventsStoragePath, "NoChunk");
                }
                return noChunkEventsStoragePath;
            }
        }

        ///<summary>
        /// Path to storage with Chunks folder
        /// </summary>
        public static string EventsStoragePath
        {
            get
            {
                if (String.IsNullOrEmpty(eventsStoragePath))
                {
                    eventsStoragePath = Path.Combine(ProductStoragePath, StorageFolderName);
                }
                return eventsStoragePath;
            }
        }

        /// <summary>
        /// Path to product storage
        /// </summary>
        public static string ProductStoragePath
        {
            get
            {
                if(String.IsNullOrEmpty(productStoragePath))
                {
                    productStoragePath = Path.Combine(CommonStoragePath, ProductKey);
                }
                return productStoragePath;
            }
        }

        /// <summary>
        /// Path to common storage
        /// </summary>
        public static string CommonStoragePath
        {
            get
            {
                if(String.IsNullOrEmpty(commonStoragePath))
                {
                    commonStoragePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyName);
                }
                return commonStoragePath;
            }
        }

        /// <summary>
        /// frequency of trying to send events in ms
        /// </summary>
        public const long SendEventsTimeout = 5000;

        /// <summary>
        /// Using to define which Screenshot method to use: PInvoke or managed (by default)
        /// </summary>
        public static bool UsePInvoke { get; set; }

        /// <summary>
        /// Max number of custom variables
        /// </summary>
        public const int CustomVariablesMaxNumber = 5;

        #endregion Fields

        #region Private Fields

        private static string productKey;
        private static string machineId;
        private static string noChunkEventsStoragePath;
        private static string eventsStoragePath;
        private static string productStoragePath;
        private static string commonStoragePath;

        #endregion
    }
}
