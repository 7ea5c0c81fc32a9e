/*
 * Holds the analytics switches. A new instance turns on all four flags (base, custom and system
 * events, and hardware info) and creates BaseEventsSettings with the argument true.
 */
namespace AlraLioCore.AnalyticsSettings
{
    public class AnalyticsSettings
    {
        public BaseEventsSettings BaseEventsSettings { get; set; }

        public bool BaseEventsOn { get; set; }
        public bool CustomEventsOn { get; set; }
        public bool SystemEventsOn { get; set; }
        public bool HardwareInfoOn { get; set; }

        public AnalyticsSettings()
        {
            BaseEventsOn = true;
            CustomEventsOn = true;
            SystemEventsOn = true;
            HardwareInfoOn = true;
            BaseEventsSettings = new BaseEventsSettings(true);
        }
    }
}
