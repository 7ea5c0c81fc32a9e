/*
 * Holds one on/off switch for each of six application lifecycle events, which the debug-mode
 * logger checks to decide which base events it records.
 */
namespace AlraLioCore.AnalyticsSettings
{
    public class BaseEventsSettings
    {
        public bool InstallEventOn { get; set; }
        public bool LaunchEventOn { get; set; }
        public bool FocusEventOn { get; set; }
        public bool UnfocusEventOn { get; set; }
        public bool CloseEventOn { get; set; }
        public bool UpdatedEventOn { get; set; }

        /// <summary>
        /// With false, every switch keeps the bool default of false. With the default true, all six
        /// start on and callers switch off individual ones afterwards.
        /// </summary>
        public BaseEventsSettings(bool allEnabledByDefault = true)
        {
            if (allEnabledByDefault)
            {
                InstallEventOn = true;
                LaunchEventOn = true;
                FocusEventOn = true;
                UnfocusEventOn = true;
                CloseEventOn = true;
                UpdatedEventOn = true;
            }
        }
    }
}
