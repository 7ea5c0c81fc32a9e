using System.Configuration;

namespace AlraLio.Properties
{
    /// <summary>
    /// User-scoped values AlraLio keeps between runs (see SettingsService).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool FirstLaunch
        {
            get { return (bool)this["FirstLaunch"]; }
            set { this["FirstLaunch"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool CallUpgrade
        {
            get { return (bool)this["CallUpgrade"]; }
            set { this["CallUpgrade"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public ushort SessionTile
        {
            get { return (ushort)this["SessionTile"]; }
            set { this["SessionTile"] = value; }
        }
    }
}
