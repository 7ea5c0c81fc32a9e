/*
 * Appends one line to a log file in the product storage folder, ZBA.log for events or Info.log for
 * other information, then loosens that file's permissions. A StreamWriter in append mode creates
 * the file when it is absent.
 */
using System.IO;

namespace AlraLioCore.Helpers
{
    /// <summary>
    /// Работа с файлом log-файлом.
    /// </summary>
    internal sealed class LogHelper
    {
        /// <summary>
        /// Дописывает события в log-файл ZBA.log.
        /// </summary>
        public static void AddEventsToLog(string events)
        {
            var logFileName = Path.Combine(ConstantValuesProvider.ProductStoragePath, "ZBA.log");
            using (var writer = new StreamWriter(logFileName, true))
            {
                writer.WriteLine(events);
            }

            // Runs after the writer is disposed, so the file is closed by then; IO and access
            // errors here are suppressed.
            PermissionHelper.TrySetLowSecurityFilePermissions(logFileName);
        }

        /// <summary>
        /// Дописывает информацию в log-файл Info.log.
        /// </summary>
        public static void AddInfoToLog(string info)
        {
            var infoLogFileName = Path.Combine(ConstantValuesProvider.ProductStoragePath, "Info.log");
            using (var writer = new StreamWriter(infoLogFileName, true))
            {
                writer.WriteLine(info);
            }

            PermissionHelper.TrySetLowSecurityFilePermissions(infoLogFileName);
        }
    }
}
