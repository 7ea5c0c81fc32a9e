/*
 * Exposes persisted application settings by delegating to Settings.Default. Each setter saves
 * right after assigning, so every change is written at once rather than batched.
 */
namespace AlraLio
{
    using global::AlraLio.Helpers;
    using global::AlraLio.Properties;

    internal sealed class SettingsService : ISettingsService
    {
        public bool FirstLaunch
        {
            get
            {
                return Settings.Default.FirstLaunch;
            }
            set
            {
                Settings.Default.FirstLaunch = value;
                Settings.Default.Save();
            }
        }

        public bool CallUpgrade
        {
            get
            {
                return Settings.Default.CallUpgrade;
            }
            set
            {
                Settings.Default.CallUpgrade = value;
                Settings.Default.Save();
            }
        }

        public ushort SessionTile
        {
            get
            {
                return Settings.Default.SessionTile;
            }
            set
            {
                Settings.Default.SessionTile = value;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Delegates to ApplicationSettingsBase.Upgrade, which takes values from a previous
        /// application version's settings; unlike the setters, this method makes no Save call of
        /// its own.
        /// </summary>
        public void Upgrade()
        {
            Settings.Default.Upgrade();
        }
    }
}
