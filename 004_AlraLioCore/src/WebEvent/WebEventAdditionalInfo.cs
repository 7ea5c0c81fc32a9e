/*
 * Carries the payload every WebEvent requires. It holds an optional event name fixed at
 * construction, timing counters, old and new product version and build strings, a screenshot, a
 * state code, a clicked row and column, a selected path, and nested input-event details. WebEvent
 * hashes EventName, when non-empty, into its Id. Equals covers every property, comparing strings
 * ordinally and the screenshot and event details through their own Equals.
 */
using System;

namespace AlraLioCore.WebEvent
{
    /// <summary>
    /// Class WebEventAdditionalInfo
    /// </summary>
    public sealed class WebEventAdditionalInfo
    {
        #region Properties

        /// <summary>
        /// Readonly and exposed without a setter, so the name that feeds WebEvent's Id cannot
        /// change after construction.
        /// </summary>
        private readonly string _eventName;

        public string EventName
        {
            get { return _eventName; }
        }

        public long AppUptime { get; set; }

        public uint EventsPerUptimeTime { get; set; }

        public long AppActiveTime { get; set; }

        public long SessionTime { get; set; }

        public string NewProductVersion { get; set; }

        public string OldProductVersion { get; set; }

        public string NewProductBuildNumber { get; set; }

        public string OldProductBuildNumber { get; set; }

        public WebEventsScreenShot Screenshot { get; set; }

        public int State { get; set; }

        public int ClickedColumn { get; set; }

        public int ClickedRow { get; set; }

        public string SelectedPath { get; set; }

        public WebEventAdditionalEventInfo Event { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="WebEventAdditionalInfo"/> class.
        /// </summary>
        /// <param name="eventName"></param>
        public WebEventAdditionalInfo(string eventName = null)
        {
            // A null or empty name makes WebEvent hash the sender's EventName instead.
            _eventName = eventName;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (GetType() != obj.GetType())
                return false;

            var e = (WebEventAdditionalInfo)obj;

            // Screenshot equality covers the file name and cut-out coordinates but not Data, so
            // two screenshots that differ only in bytes compare equal.
            if (Screenshot != null || e.Screenshot != null)
            {
                if (Screenshot == null || !Screenshot.Equals(e.Screenshot))
                    return false;
            }

            if (Event != null || e.Event != null)
            {
                if (Event == null || !Event.Equals(e.Event))
                    return false;
            }

            // Ordinal comparisons count two nulls as equal but treat null and empty as different.
            return
                string.Compare(EventName, e.EventName, StringComparison.Ordinal) == 0 &&
                AppUptime == e.AppUptime &&
                EventsPerUptimeTime == e.EventsPerUptimeTime &&
                AppActiveTime == e.AppActiveTime &&
                SessionTime == e.SessionTime &&
                string.Compare(NewProductVersion, e.NewProductVersion, StringComparison.Ordinal) == 0 &&
                string.Compare(OldProductVersion, e.OldProductVersion, StringComparison.Ordinal) == 0 &&
                string.Compare(NewProductBuildNumber, e.NewProductBuildNumber, StringComparison.Ordinal) == 0 &&
                string.Compare(OldProductBuildNumber, e.OldProductBuildNumber, StringComparison.Ordinal) == 0 &&
                State == e.State &&
                ClickedColumn == e.ClickedColumn &&
                ClickedRow == e.ClickedRow &&
                string.Compare(SelectedPath, e.SelectedPath, StringComparison.Ordinal) == 0;
        }
    }
}
