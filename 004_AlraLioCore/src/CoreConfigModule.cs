/*
 * Builds and caches the shared core objects and assembles event loggers from them. Each internal
 * property creates its object on first read, stores it in a static field and returns that same
 * instance afterwards. The CacheWorker receives the shared RecordModeConfig, and DebugMode picks
 * its Storage type when it is first built. GetEventsLogger creates a new logger on each call but
 * wires it to these shared instances.
 */
using System.IO;
using AlraLioCore.AnalyticsSettings;
using AlraLioCore.Helpers;

namespace AlraLioCore
{
    public sealed class CoreConfigModule
    {
        private static IRecordModeConfig recordModeConfig;
        internal static IRecordModeConfig RecordModeConfig
        {
            get
            {
                IRecordModeConfig config = recordModeConfig;
                if (config == null)
                {
                    config = new RecordModeConfig
                    {
                        RecordModeWorker = new RecordModeWorker
                        {
                            HttpWebHelper = new HttpWebHelper()
                        }
                    };
                    recordModeConfig = config;
                }
                return config;
            }
        }

        private static IKnownSendersConfig knownSendersConfig;
        internal static IKnownSendersConfig KnownSendersConfig
        {
            get
            {
                IKnownSendersConfig config = knownSendersConfig;
                if (config == null)
                {
                    config = new KnownSendersConfig
                    {
                        HttpWebHelper = new HttpWebHelper()
                    };
                    knownSendersConfig = config;
                }
                return config;
            }
        }

        private static ICacheWorker cacheWorker;
        /// <summary>
        /// The storage kind is fixed at first access: whether the debug settings file exists at
        /// that moment decides between StorageDebugMode and Storage for the life of the cached
        /// worker.
        /// </summary>
        internal static ICacheWorker CacheWorker
        {
            get
            {
                ICacheWorker config = cacheWorker;
                if (config == null)
                {
                    config = new CacheWorker
                    {
                        ChunkSerializer = new ChunkSerializer(),
                        HttpWebHelper = new HttpWebHelper(),
                        Storage = DebugMode ? new StorageDebugMode() : new Storage(),
                        NoChunkStorage = new StorageNoChunk(),
                        WebEventJsonReader = new WebEventJsonReader
                        {
                            JSonParser = new JsonParser()
                        },
                        RecordModeConfig = RecordModeConfig,
                        SendEventTaskQueue = new SendEventTaskQueue()
                    };
                    cacheWorker = config;
                }
                return config;
            }
        }

        /// <summary>
        /// True where the debug settings file exists; its settings are read on first use.
        /// </summary>
        internal static bool DebugMode
        {
            // File presence is checked on every call, but the settings are parsed only while
            // SettingsManager.SettingsDebugMode is still null.
            get
            {
                if (!File.Exists(XmlSettingsParser.SettingsFileName))
                {
                    return false;
                }
                if (SettingsManager.SettingsDebugMode == null)
                {
                    var settings = new AnalyticsSettingsDebugMode();
                    XmlSettingsParser.GetSettings(ref settings);
                    SettingsManager.SettingsDebugMode = settings;
                }
                return true;
            }
        }

        /// <summary>
        /// Each call returns a new logger with its own CoreSettings and ChunkFactory but with the
        /// shared configs and cache worker. It also assigns taskPool to the shared send queue and
        /// sets the static WebEvent.KnownSendersConfig, so the queue uses the pool from the latest
        /// call.
        /// </summary>
        public static IEventsLogger GetEventsLogger(ITaskPool taskPool)
        {
            EventsLogger config = DebugMode ? new EventsLoggerDebugMode() : new EventsLogger();
            config.TaskPool = taskPool;
            config.KnownSendersConfig = KnownSendersConfig;
            config.CoreSettings = new CoreSettings();
            config.CacheWorker = CacheWorker;
            config.RecordModeConfig = RecordModeConfig;
            config.ChunkFactory = new WebEvent.ChunkFactory();

            config.CacheWorker.SendEventTaskQueue.TaskPool = taskPool;
            WebEvent.WebEvent.KnownSendersConfig = KnownSendersConfig;

            return config;
        }
    }
}
