/*
 * Collects machine and environment facts: culture names from CultureInfo and the current thread,
 * hardware and OS details from WMI queries, the default browser from the registry, and the process
 * name. ChunkHardwareInfo combines most of them into a new object on every read. Each read reruns
 * the WMI queries and registry reads, except for OSVer, ModelType and ProcName, which keep their
 * first non-empty result in fields. The WMI-based properties catch every exception and fall back
 * to 0, null or an empty string. DefaultWebBrowser catches only errors from its file version
 * lookup.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Threading;
using AlraLioCore.Helpers;
using AlraLioCore.WebEvent;

namespace AlraLio.Helpers
{
    /// <summary>
    /// Класс для получиня информаци о системе
    /// </summary>
    public sealed class ChunkSystemInfoService : IChunkSystemInfoService
    {
        /// <summary>
        /// Caches for OSVer, ModelType and ProcName; each is reused only when non-empty, so an
        /// empty result is computed again on the next read.
        /// </summary>
        private string _osVer;
        private string _modelType;
        private string _procName;
        /// <summary>
        /// Registry key, read under both HKCU and HKLM, whose default value names the browser's
        /// subkey. HttpShelCommandSubPath is appended to that name to reach the browser's launch
        /// command.
        /// </summary>
        private const string HttpClientPath = @"Software\Clients\StartMenuInternet";
        private const string HttpShelCommandSubPath = @"\shell\open\command";

        #region Private properties

        /// <summary>
        /// Локализация, установленная в системе
        /// </summary>
        public string SystemLocalization
        {
            // The UI culture of the OS installation, e.g. "ru-RU", which can differ from the
            // thread culture returned by AppLocalization.
            get { return CultureInfo.InstalledUICulture.Name; }
        }

        /// <summary>
        /// Локализация, установленная в приложении
        /// </summary>
        public string AppLocalization
        {
            // Read from the calling thread, so the value depends on which thread reads it.
            get { return Thread.CurrentThread.CurrentUICulture.Name; }
        }

        /// <summary>
        /// Информация об OS
        /// </summary>
        private string OSVer
        {
            get
            {
                // Cached after the first read, since the OS version does not change while the
                // process runs.
                if (!string.IsNullOrEmpty(_osVer))
                {
                    return _osVer;   
                }

                string os;
                var majovr = Environment.OSVersion.Version.Major;
                // Only major versions 5 and 6 are named, and for 6 only minors 0 to 2; anything
                // else is "Unknown". For example, version 6.1 gives "Windows 7".
                switch (majovr)
                {
                    case 5:
                        os = "Windows XP";
                        break;
                    case 6:
                        switch (Environment.OSVersion.Version.Minor)
                        {
                            case 0:
                                os = "Windows Vista";
                                break;
                            case 1:
                                os = "Windows 7";
                                break;
                            case 2:
                                os = "Windows 8";
                                break;
                            default:
                                os = "Unknown";
                                break;
                        }
                        break;
                    default:
                        os = "Unknown";
                        break;
                }
                // Joins the raw version string with the name and service pack, e.g. "Microsoft
                // Windows NT 6.1.7601 Service Pack 1 (Windows 7 Service Pack 1)". With no service
                // pack, the parentheses end in a space.
                _osVer = Environment.OSVersion.VersionString + " (" + os + " " + Environment.OSVersion.ServicePack + ")";
                return _osVer;
            }
        }

        /// <summary>
        /// Информация о месте в памяти, всем дискам
        /// </summary>
        private ulong StorageSize
        {
            get
            {
                // Sums the Size, in bytes, of every Win32_DiskDrive. For example, disks of
                // 500107862016 and 256060514304 bytes give 756168376320. A null Size adds 0,
                // because Convert.ToUInt64 turns null into 0.
                ulong size = 0;
                try
                {
                    using (ManagementObjectSearcher mos = new ManagementObjectSearcher("Select * From Win32_DiskDrive"))
                    using (ManagementObjectCollection disks = mos.Get())
                    foreach (var disk in disks)
                    {
                        size += Convert.ToUInt64(disk["Size"]);
                    }
                }
                catch (ManagementException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    // Any exception, even after some disks were added, resets the total to 0, so a
                    // partial sum is never returned. The last catch of Exception gives the same
                    // result for every exception type.
                    size = 0;
                }
                catch (FormatException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    size = 0;
                }
                catch (UnauthorizedAccessException)
                {
                    size = 0;
                }
                catch (COMException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    size = 0;
                }
                catch (FileNotFoundException)
                {
                    size = 0;
                }
                catch (Exception)
                {
                    size = 0;
                }
                return size;
            }
        }

        /// <summary>
        /// Информация об обшем ОЗУ на ПК
        /// </summary>
        private ulong MemorySize
        {
            get
            {
                // Reads TotalPhysicalMemory, in bytes, from the first Win32_ComputerSystem
                // instance only. No instance, or any exception, leaves 0.
                ulong size = 0;
                try
                {
                    using (ManagementObjectSearcher mos = new ManagementObjectSearcher("Select * From Win32_ComputerSystem"))
                    using (ManagementObjectCollection memories = mos.Get())
                    foreach (var moMemory in memories)
                    {
                        size = Convert.ToUInt64(moMemory["TotalPhysicalMemory"]);
                        break;
                    }
                }
                catch (ManagementException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    size = 0;
                }
                catch (FormatException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    size = 0;
                }
                catch (COMException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    size = 0;
                }
                catch (UnauthorizedAccessException)
                {
                    size = 0;
                }
                catch (FileNotFoundException)
                {
                    size = 0;
                }
                catch (Exception)
                {
                    size = 0;
                }
                return size;
            }
        }

        /// <summary>
        /// Информация об экране
        /// </summary>
        private ChunkScreenInfo[] ChunkScreenInfo
        {
            get
            {
                // Builds one ChunkScreenInfo per Win32_DesktopMonitor from width, height and
                // horizontal logical DPI, in that order; a null property becomes 0.
                List<ChunkScreenInfo> csi = new List<ChunkScreenInfo>();
                try
                {
                    using (ManagementObjectSearcher processSearcher = new ManagementObjectSearcher("Select * From Win32_DesktopMonitor"))
                    using (ManagementObjectCollection monitors = processSearcher.Get())
                    foreach (var monitor in monitors)
                    {
                        csi.Add(new ChunkScreenInfo(Convert.ToUInt32(monitor["ScreenWidth"]), Convert.ToUInt32(monitor["ScreenHeight"]), Convert.ToUInt32(monitor["PixelsPerXLogicalInch"])));
                    }
                }
                catch (ManagementException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    csi = null;
                }
                catch (FormatException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    csi = null;
                }
                catch (COMException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    csi = null;
                }
                catch (Exception)
                {
                    csi = null;
                }
                // No monitors gives an empty array, while any exception gives null, so a failed
                // query can be told apart from an empty one.
                return csi != null ? csi.ToArray() : null;
            }
        }

        public int UserId
        {
            // Computed from Environment.UserName on every read and not cached; only the hash
            // result is returned, never the raw name.
            get { return HashHelper.GetHashCode32(Environment.UserName); }
        }

        /// <summary>
        /// Веб-браузер по умолчанию
        /// </summary>
        private string DefaultWebBrowser
        {
            get
            {
                // result stays empty unless HKLM holds the browser's display name; keyValue is the
                // name of the browser's subkey.
                var result = string.Empty;
                string keyValue = null;
                // The per-user choice is read first and wins; the machine-wide value is only used
                // when HKCU has none.
                using (RegistryKey userSubKey = Registry.CurrentUser.OpenSubKey(HttpClientPath, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues))
                {
                    if (userSubKey != null)
                    {
                        var value = userSubKey.GetValue(null);
                        if (value != null)
                        {
                            keyValue = value.ToString();
                        }
                    }
                }
                // The display name and launch command are read only under HKLM, so if that key is
                // missing the result is empty even when HKCU named a browser.
                using (RegistryKey machineSubKey = Registry.LocalMachine.OpenSubKey(HttpClientPath, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues))
                {
                    if (machineSubKey != null)
                    {
                        if (string.IsNullOrEmpty(keyValue))
                        {
                            var value = machineSubKey.GetValue(null);
                            if (value != null)
                            {
                                keyValue = value.ToString();
                            }
                        }
                        if (string.IsNullOrEmpty(keyValue))
                        {
                            return string.Empty;
                        }
                        // The default value of the browser's subkey is its display name; a missing
                        // or empty name ends the lookup with an empty string.
                        using (RegistryKey browserLocalizedKey = machineSubKey.OpenSubKey(keyValue, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues))
                        {
                            if (browserLocalizedKey != null)
                            {
                                var value = browserLocalizedKey.GetValue(null);
                                if (value != null)
                                {
                                    result = value.ToString();
                                }
                            }
                        }
                        if (string.IsNullOrEmpty(result))
                        {
                            return string.Empty;
                        } 
                        // For example, keyValue "Browser.exe" gives the subkey
                        // "Browser.exe\shell\open\command". If that key or its value is missing,
                        // the display name is returned without a version.
                        string browserShellCommand = keyValue + HttpShelCommandSubPath;
                        using (RegistryKey browserShellCommandKey = machineSubKey.OpenSubKey(browserShellCommand, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues))
                        {
                            if (browserShellCommandKey == null)
                            {
                                return result;
                            }
                            var shellKeyValue = browserShellCommandKey.GetValue(null);
                            if (shellKeyValue == null)
                            {
                                return result;
                            }
                            var path = shellKeyValue.ToString();
                            // Trim removes quotes only at both ends of the whole command string,
                            // e.g. "C:\B\b.exe" in quotes becomes C:\B\b.exe.
                            path = path.Trim('"');
                            string targetVersion = null;
                            // If the lookup throws ArgumentException or FileNotFoundException,
                            // targetVersion stays null and the display name is returned alone;
                            // other exceptions are not caught here.
                            try
                            {
                                var versionInfo = FileVersionInfo.GetVersionInfo(path);
                                targetVersion = versionInfo.ProductVersion;
                            }
                            catch (ArgumentException)
                            {
                            }
                            catch (FileNotFoundException)
                            {
                            }
                            // For example, display name "Browser" with product version "1.2.3"
                            // gives "Browser, version 1.2.3".
                            result = string.IsNullOrEmpty(targetVersion) ? result : result + ", version " + targetVersion;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Тип разрядности ЦП
        /// </summary>
        private string HardwareType
        {
            get
            {
                // Uses only the first Win32_Processor, joining its Manufacturer and mapped
                // Architecture code. For example, "GenuineIntel" with Architecture 9 gives
                // "GenuineIntel, x64 architecture".
                var result = string.Empty;
                try
                {
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Processor"))
                    using (ManagementObjectCollection processors = searcher.Get())
                    foreach (var processor in processors)
                    {
                        result = processor["Manufacturer"].ToString();
                        var architecture = Convert.ToUInt16(processor["Architecture"]);
                        string type;
                        // Codes not listed here, such as 4, fall to the default label.
                        switch (architecture)
                        {
                            case 0:
                                type = "x86";
                                break;
                            case 1:
                                type = "MIPS";
                                break;
                            case 2:
                                type = "Alpha";
                                break;
                            case 3:
                                type = "PowerPC";
                                break;
                            case 5:
                                type = "ARM";
                                break;
                            case 6:
                                type = "Itanium-based systems";
                                break;
                            case 9:
                                type = "x64";
                                break;
                            default:
                                type = "Uncknown";
                                break;
                        }
                        result += ", " + type + " architecture";
                        break;
                    }
                }
                catch (ManagementException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                }
                catch (FormatException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (COMException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                }
                catch (FileNotFoundException)
                {
                }
                catch (BadImageFormatException) 
                {
                }
                catch (Exception)
                {
                }
                // Returned as it stood when an exception hit. It is empty if the query or
                // Manufacturer read failed (a null Manufacturer throws and is caught), and it is
                // the manufacturer alone if only the Architecture conversion failed.
                return result;
            }
        }

        /// <summary>
        /// Информация о процессоре
        /// </summary>
        private string CpuInfo
        {
            get
            {
                // The Name of the first Win32_Processor. It is null when there is no entry, when
                // Name is null (the resulting exception is caught) or when the query fails.
                string cpuInfo = null;
                try
                {
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Processor"))
                    using (ManagementObjectCollection entries = searcher.Get())
                    foreach (var entry in entries)
                    {
                        cpuInfo = entry["Name"].ToString();
                        break;
                    }
                }
                catch (ManagementException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    cpuInfo = null;
                }
                catch (FormatException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    cpuInfo = null;
                }
                catch (COMException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    cpuInfo = null;
                }
                catch (Exception)
                {
                    cpuInfo = null;
                }
                return cpuInfo;
            }
        }

        /// <summary>
        /// Форм-фактор ПК
        /// </summary>
        private string ModelType
        {
            get
            {
                // Only a non-empty cached value is reused; failures and unmapped codes store an
                // empty string, so the query runs again on the next read.
                if (!string.IsNullOrEmpty(this._modelType))
                {
                    return _modelType;
                }
                int mdl = 0;
                try
                {
                    // Enclosures are scanned in order, taking the first element of each
                    // ChassisTypes array and stopping at the first non-zero one. An empty array
                    // makes the index throw, which the catches below turn into an empty result.
                    using (ManagementObjectSearcher winSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_SystemEnclosure"))
                    using (ManagementObjectCollection enclosures = winSearcher.Get())
                    foreach (ManagementObject queryObj in enclosures)
                    {
                        if (queryObj["ChassisTypes"] != null)
                        {
                            var chassisType = (UInt16[])queryObj["ChassisTypes"];
                            mdl = chassisType[0];
                            if (mdl != 0)
                            {
                                break;
                            }
                        }
                    }
                }
                catch (ManagementException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    _modelType = string.Empty;
                    return _modelType;
                }
                catch (COMException) //Возникает при вызове AWPF запросов на ПК отличных от разработческой машины
                {
                    _modelType = string.Empty; 
                    return _modelType;
                }
                catch (Exception)
                {
                    _modelType = string.Empty;
                    return _modelType;
                }
                // Maps the chassis type code, e.g. 9 gives "Laptop" and 10 "Notebook"; 0, meaning
                // no enclosure gave a code, and codes above 24 give an empty string.
                switch (mdl)
                {
                    case 1:
                        _modelType = "Other";
                        break;
                    case 2:
                        _modelType = "Unknown";
                        break;
                    case 3:
                        _modelType = "Desktop";
                        break;
                    case 4:
                        _modelType = "Low Profile Desktop";
                        break;
                    case 5:
                        _modelType = "Pizza Box";
                        break;
                    case 6:
                        _modelType = "Mini Tower";
                        break;
                    case 7:
                        _modelType = "Tower";
                        break;
                    case 8:
                        _modelType = "Portable";
                        break;
                    case 9:
                        _modelType = "Laptop";
                        break;
                    case 10:
                        _modelType = "Notebook";
                        break;
                    case 11:
                        _modelType = "Hand Held";
                        break;
                    case 12:
                        _modelType = "Docking Station";
                        break;
                    case 13:
                        _modelType = "All in One";
                        break;
                    case 14:
                        _modelType = "Sub Notebook";
                        break;
                    case 15:
                        _modelType = "Space-Saving";
                        break;
                    case 16:
                        _modelType = "Lunch Box";
                        break;
                    case 17:
                        _modelType = "Main System Chassis";
                        break;
                    case 18:
                        _modelType = "Expansion Chassis";
                        break;
                    case 19:
                        _modelType = "Sub Chassis";
                        break;
                    case 20:
                        _modelType = "Bus Expansion Chassis";
                        break;
                    case 21:
                        _modelType = "Peripheral Chassis";
                        break;
                    case 22:
                        _modelType = "Storage Chassis";
                        break;
                    case 23:
                        _modelType = "Rack Mount Chassis";
                        break;
                    case 24:
                        _modelType = "Sealed-Case PC";
                        break;
                    default:
                        _modelType = string.Empty;
                        break;
                }
                return _modelType;
            }
        }

        /// <summary>
        /// Имя запущенного процесса
        /// </summary>
        public string ProcName
        {
            get
            {
                // The process name, without path or extension, is read once and then reused.
                if (string.IsNullOrEmpty(this._procName))
                {
                    Process thisProc = Process.GetCurrentProcess();
                    _procName = thisProc.ProcessName;
                }
                return this._procName;
            }
        }

        #endregion

        #region IChunkSystemInfoService implementation

        /// <summary>
        /// Чанк: информация о платформе
        /// </summary>
        public string SdkPlatformName
        {
            // A constant label that does not depend on the machine.
            get { return ".NET(WPF)"; }
        }

        /// <summary>
        /// Чанк: информация об оборудовании
        /// </summary>
        public ChunkHardwareInfo ChunkHardwareInfo
        {
            // Builds a new object on each read, running the disk, memory, monitor and two
            // processor queries plus the browser registry lookup. The arguments are positional, so
            // their order must match the ChunkHardwareInfo constructor.
            get { return new ChunkHardwareInfo(HardwareType, OSVer, StorageSize, MemorySize, ChunkScreenInfo, DefaultWebBrowser, CpuInfo, ModelType); }
        }

        #endregion
    }
}
