/*
 * Declares a crash-report component with a storage location, a call to save one exception as a
 * report, and a call to send saved reports.
 */
using System;

namespace AlraLioCore.CrashReportManager
{
    /// <summary>
    /// Interface ICrashReportManager
    /// </summary>
    public interface ICrashReportManager
    {
        #region Properties

        string ReportsStorage { get; }

        #endregion

        void SaveReportFile(Exception exception);

        void SendReportsToTracker();
    }

}
