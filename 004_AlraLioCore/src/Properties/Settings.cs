/*
 * Stores four user-scoped values through ApplicationSettingsBase. Each property reads and writes
 * by indexer name, and when nothing is stored yet the attribute default string is parsed into the
 * property's type.
 */
using System.Configuration;

namespace AlraLioCore.Properties
{
    /// <summary>
    /// User-scoped values the core keeps between runs (see CoreSettings).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that the single shared Default can be used from
        /// several threads.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PreviousEventId
        {
            get { return (string)this["PreviousEventId"]; }
            set { this["PreviousEventId"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public uint LaunchCount
        {
            // The default string "0" is parsed into a uint, so a store that has never been written
            // reads 0.
            get { return (uint)this["LaunchCount"]; }
            set { this["LaunchCount"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ProductOldVersionString
        {
            get { return (string)this["ProductOldVersionString"]; }
            set { this["ProductOldVersionString"] = value; }
        }

        /// <summary>
        /// Starts as True in a new store and changes only when a caller sets it and the settings
        /// are saved.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool CallUpgrade
        {
            get { return (bool)this["CallUpgrade"]; }
            set { this["CallUpgrade"] = value; }
        }
    }
}
