/*
 * Value holders for the device, screen and localization parts of a chunk header, plus a name/value
 * pair for custom variables. The three header types copy their constructor arguments unchanged
 * into properties that only the constructor sets, so each object carries exactly what its caller
 * measured.
 */
namespace AlraLioCore.WebEvent
{
    /// <summary>
    /// The device block of a chunk header.
    /// </summary>
    public sealed class ChunkHardwareInfo
    {
        public string HardwareType { get; private set; }
        public string OsVersion { get; private set; }
        /// <summary>
        /// The sizes are unsigned 64-bit, so values above 4 GB fit; the unit is whatever the caller
        /// supplies.
        /// </summary>
        public ulong StorageSize { get; private set; }
        public ulong MemorySize { get; private set; }
        /// <summary>
        /// One entry per monitor. The array reference is stored as given, so later changes the
        /// caller makes to its elements show through here.
        /// </summary>
        public ChunkScreenInfo[] ScreenSize { get; private set; }
        public string DefaultBrowserName { get; private set; }
        public string CPUType { get; private set; }
        public string DeviceType { get; private set; }

        public ChunkHardwareInfo(string hardwareType, string osVersion, ulong storageSize, ulong memorySize,
            ChunkScreenInfo[] screenSize, string defaultBrowserName, string cpuType, string deviceType)
        {
            HardwareType = hardwareType;
            OsVersion = osVersion;
            StorageSize = storageSize;
            MemorySize = memorySize;
            ScreenSize = screenSize;
            DefaultBrowserName = defaultBrowserName;
            CPUType = cpuType;
            DeviceType = deviceType;
        }
    }

    /// <summary>
    /// One monitor; the lower-case names are the JSON keys.
    /// </summary>
    public sealed class ChunkScreenInfo
    {
        public uint width { get; private set; }
        public uint height { get; private set; }
        public uint screenDPI { get; private set; }

        /// <summary>
        /// The dpi argument is stored under screenDPI, which keeps the lower-case key name used for
        /// the other two values.
        /// </summary>
        public ChunkScreenInfo(uint width, uint height, uint dpi)
        {
            this.width = width;
            this.height = height;
            screenDPI = dpi;
        }
    }

    public sealed class ChunkLocalization
    {
        public string System { get; private set; }
        public string Application { get; private set; }

        public ChunkLocalization(string system, string application)
        {
            System = system;
            Application = application;
        }
    }

    /// <summary>
    /// Unlike the other types here, both members have public setters, so it is filled through an
    /// object initializer.
    /// </summary>
    public sealed class ChunkCustomVariable
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
