/*
 * Writes exception reports as text files in a per-product folder and later uploads them to a fixed
 * crash tracker. SaveReportFile stores one compact record per crash. SendReportsToTracker first
 * fills static OS and version fields, then rewrites each compact file into a sectioned format with
 * _ModifyFile and passes it to _SendOrRename. An uploaded file is deleted. A failed upload renames
 * the file with an 'f' prefix, and such files are retried on later runs without being rewritten or
 * renamed again. Both public methods swallow every exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using AlraLioCore;
using AlraLioCore.Helpers;

namespace AlraLioCore.CrashReportManager
{
    /// <summary>
    /// Crash Report Manager
    /// </summary>
    public class CrashReportManager : ICrashReportManager
    {

        private const string trackerUrl = "https://autocrash.example/blame/pc?product=ZenribexInsightWin";

        /// <summary>
        /// These statics are filled by SendReportsToTracker before any file is rewritten, and
        /// _ModifyFile copies them into every sectioned report.
        /// </summary>
        private static string osVersion;
        private static string osVersionString;
        private static string osArchitecture;
        private static string zbaVersion;
        /// <summary>
        /// This is the UTC offset of the sending machine at send time, not at crash time.
        /// </summary>
        private static TimeSpan timeOffset;

        /// <summary>
        /// Gets the reports storage.
        /// </summary>
        public string ReportsStorage
        {
            get
            {
                return Path.Combine(ConstantValuesProvider.ProductStoragePath, "CrashReports");
            }
        }

        /// <summary>
        /// Saves the report to file.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public void SaveReportFile(Exception exception)
        {
            try
            {
                if (!Directory.Exists(ReportsStorage))
                {
                    if (!Directory.Exists(ReportsStorage))
                    {
                        Directory.CreateDirectory(ReportsStorage);

                       
                            // Folder permissions are relaxed only when ConstantValuesProvider
                            // allows platform invoke calls.
                            if (ConstantValuesProvider.UsePInvoke)
                            {
                                PermissionHelper.TrySetLowSecurityDirPermissions(ReportsStorage);
                            }
                        
                    }
                }

                // The report text starts with the outer exception's type, message and trimmed
                // stack trace. Each inner exception follows after an "-> InnerException" marker.
                var sb = new StringBuilder(exception.GetType().ToString());

                sb.Append(": ");
                sb.Append(exception.Message);
                sb.Append("\r\n");
                if (exception.StackTrace != null)
                {
                    sb.Append(exception.StackTrace.TrimStart());
                }

                var innerException = exception.InnerException;
                //defaulting ex type and throwing module
                Type moduleType = exception.GetType();
                var moduleName = exception.Source;

                // After the loop, moduleType and moduleName describe the innermost exception. For
                // example, an InvalidOperationException that wraps an IOException records the
                // IOException's type and Source.
                while (innerException != null)
                {
                    sb.Append("\r\n-> InnerException: ");
                    sb.Append(innerException.GetType());
                    sb.Append(": ");
                    sb.Append(innerException.Message);

                    //add stack trace if its not null
                    if (innerException.StackTrace != null)
                    {
                        sb.Append("\r\n");
                        sb.Append(innerException.StackTrace.TrimStart());
                    }

                    //changing ex type and throwing module to inne
                    moduleType = innerException.GetType();
                    moduleName = innerException.Source;

                    innerException = innerException.InnerException;
                }

                var crashTime = DateTime.UtcNow;

                // On-disk format is four fields joined by '='. _ModifyFile splits at the first three
                // '=', so the last field (message and stack trace) may hold '=' of its own.
                var content = string.Format(CultureInfo.InvariantCulture, "{0}={1}={2}={3}",
                    crashTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), 
                    moduleName, moduleType, sb);

                // File names use local time to the second, while the record itself holds UTC.
                // Names start with "Report_", never with "f", which SendReportsToTracker reserves
                // for files whose upload failed.
                var ex = Path.Combine(ReportsStorage, string.Format(CultureInfo.InvariantCulture, "Report_{0}.txt",
                    crashTime.ToLocalTime().ToString("yyyyMMdd_HHmmss")));

                File.WriteAllText(ex, content);

                PermissionHelper.TrySetLowSecurityFilePermissions(ex);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Collects the and Sends crash reports to tracker.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void SendReportsToTracker()
        {
            try
            {
                if (!Directory.Exists(ReportsStorage))
                {
                    return;
                }
                // These must be set before the loop, because _ModifyFile writes them into every
                // rewritten file.
                osVersion = Environment.OSVersion.Version.ToString();
                osVersionString = Environment.OSVersion.VersionString;
                osArchitecture = SystemInfoHelper.Is64Bit
                                 ? "64bit"
                                 : "32bit";
                zbaVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                timeOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);

                var dir = new DirectoryInfo(ReportsStorage);
                var files = dir.GetFiles();

                foreach (var file in files)
                {
                    // An 'f' prefix marks a file that was already rewritten but failed to upload.
                    // It is resent as is, and passing false keeps it from being prefixed again if
                    // it fails once more.
                    if (file.Name.StartsWith("f"))
                    {
                        _SendOrRename(file, false);
                        continue;
                    }

                    string content;
                    using (var ex = file.OpenText())
                    {
                        content = ex.ReadToEnd();
                    }

                    // Unrewritten files are converted to the sectioned format first; only a
                    // successful rewrite leads to an upload attempt. A file already rewritten
                    // whose rename failed is sent as is.
                    if (content.StartsWith("[OS Info]") || _ModifyFile(file.FullName, content))
                    {
                        _SendOrRename(file, true); 
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uploads the file and deletes it on success. On failure, and only when needToRename is
        /// true, it renames the file to "f" plus its name, so Report_X.txt becomes fReport_X.txt.
        /// Delete and rename errors of the caught kinds are ignored, and the file stays for the
        /// next run.
        /// </summary>
        private void _SendOrRename(FileInfo file, bool needToRename)
        {
            if (_SendFile(file))
            {
                try
                {
                    file.Delete();
                }
                catch (FileNotFoundException)
                {
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            else
            {
                try
                {
                    if (needToRename && file.DirectoryName != null)
                    {
                        var newFileName = Path.Combine(file.DirectoryName, "f" + file.Name);
                        file.MoveTo(newFileName);
                        PermissionHelper.TrySetLowSecurityFilePermissions(newFileName);
                    }
                }
                catch (FileNotFoundException)
                {
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        /// <summary>
        /// Streams the whole file to trackerUrl as an octet-stream body in 4096-byte blocks,
        /// declaring the length first. It returns true when writing and closing the request stream
        /// throws nothing, and false on the caught network and file exceptions. Other exception
        /// types reach the caller.
        /// </summary>
        private bool _SendFile(FileInfo file)
        {
            try
            {
                using (var wc = HttpWebHelper.CreateWebClient())
                {
                    wc.Headers.Add(HttpRequestHeader.ContentType, "application/octet-stream");

                    using (var fs = file.OpenRead())
                    {
                        wc.SetContentLength(fs.Length);
                        using (var stream = wc.OpenWrite(trackerUrl))
                        {
                            var buffer = new byte[4096];
                            int bytesRead;

                            while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                stream.Write(buffer, 0, bytesRead);
                            }
                        }
                    }
                }

                return true;
            }
            catch (WebException)
            {
                return false;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Rewrites a compact report in place into the OS, product and crash sections, and returns
        /// whether the file now holds that format.
        /// </summary>
        private bool _ModifyFile(string filePath, string exception)
        {
            try
            {
                // For example, "T=M=E=a=b" gives T, M, E and "a=b".
                var subString = exception.Split(new[] { '=' }, 4);

                // A file with fewer than four '='-separated fields cannot be converted and is
                // deleted instead of retried.
                if (subString.Length != 4)
                {
                    File.Delete(filePath);
                    return false; //error
                }

                var buf = new StringBuilder("[OS Info]\r\n");
                buf.AppendLine("OSVersion=" + osVersion);
                buf.AppendLine("OSVersionString=" + osVersionString);
                buf.AppendLine("OSArchitecture=" + osArchitecture);
                buf.AppendLine("[ZenribexInsightWin Info]");
                buf.AppendLine("ProductVersion=" + zbaVersion);
                buf.AppendLine("[Crash Info]");
                buf.AppendLine("TimeUTC=" + subString[0]);

                // The offset is written in whole seconds, and negative values carry their own
                // minus sign. UTC+2h gives "UTC+7200", UTC-5h gives "UTC-18000", and zero gives
                // "UTC+0".
                var sign = timeOffset.TotalSeconds >= 0 ? "+" : String.Empty;
                var localOffset = "UTC" + sign + ((int)timeOffset.TotalSeconds).ToString(
                    CultureInfo.InvariantCulture);

                buf.AppendLine("LocalOffset=" + localOffset);
                buf.AppendLine("ModuleName=" + subString[1]);
                buf.AppendLine("Exception=" + subString[2]);
                // This field holds everything after the third '=', so it starts with the exception
                // type and message before the stack trace itself.
                buf.AppendLine("StackTrace=" + subString[3]);
                File.WriteAllText(filePath, buf.ToString());

                PermissionHelper.TrySetLowSecurityFilePermissions(filePath);

                return true;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
