using System.Net;
using AlraLioCore.AnalyticsSettings;

namespace AlraLioCore
{
    /// <summary>
    /// Process-wide settings: the host sets them before creating analytics, the core reads them.
    /// </summary>
    public static class SettingsManager
    {
        /// <summary>
        /// Event groups switched on or off; null sends everything.
        /// </summary>
        public static AnalyticsSettings.AnalyticsSettings Settings { get; set; }

        /// <summary>
        /// Whether Stop waits for the queued uploads, at most FlushTimeout ms (-1: each tried once).
        /// </summary>
        public static bool FlushOnClose { get; set; }

        public static int FlushTimeout { get; set; }

        /// <summary>
        /// The proxy of the core's web requests; null takes the system proxy.
        /// </summary>
        public static IWebProxy ProxySettings { get; set; }

        /// <summary>
        /// Filled from the debug settings file, where one exists (see CoreConfigModule).
        /// </summary>
        internal static AnalyticsSettingsDebugMode SettingsDebugMode { get; set; }
    }
}
