/*
 * Extends AnalyticsSettings with debug fields. The base constructor runs first, so all base flags
 * stay on, while sessions are turned off and record mode on.
 */
namespace AlraLioCore.AnalyticsSettings
{
    class AnalyticsSettingsDebugMode : AnalyticsSettings
    {
        public bool SessionsOn { get; set; }
        public bool RecordModeOn { get; set; }

        public long EventsTimeOffset { get; set; }

        public string EventsBackupPath { get; set; }

        public string ProductKey { get; set; }

        public AnalyticsSettingsDebugMode()
        {
            SessionsOn = false;
            RecordModeOn = true;    
        }
    }
}
