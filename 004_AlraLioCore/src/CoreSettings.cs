/*
 * Exposes persisted core values through the application's Settings.Default. Every setter writes
 * the value and saves at once, so each assignment persists immediately.
 */
using AlraLioCore.Properties;

namespace AlraLioCore
{
    internal class CoreSettings : ICoreSettings
    {
        #region ICoreSettings

        public string PreviousEventId
        {
            get { return Settings.Default.PreviousEventId; }
            set
            {
                Settings.Default.PreviousEventId = value;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Stored as a uint and written into each chunk header by ChunkSerializer as launchCount.
        /// </summary>
        public uint LaunchCount
        { 
            get { return Settings.Default.LaunchCount; }
            set
            {
                Settings.Default.LaunchCount = value;
                Settings.Default.Save();
            }
        }
        
        public string ProductOldVersionString
        {
            get
            {
                return Settings.Default.ProductOldVersionString;
            }
            set
            {
                Settings.Default.ProductOldVersionString = value;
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

        /// <summary>
        /// Settings.Default.Upgrade carries values over from the stored settings of the previous
        /// application version, and Save then persists them.
        /// </summary>
        public void Upgrade()
        {
            Settings.Default.Upgrade();
            Settings.Default.Save();
        }

        #endregion
    }
}
