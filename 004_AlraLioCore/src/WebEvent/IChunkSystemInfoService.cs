/*
 * Declares the system details a chunk copies at creation: hardware info, process name, user id,
 * two localizations and an SDK platform name.
 */
namespace AlraLioCore.WebEvent
{
    public interface IChunkSystemInfoService
    {
        ChunkHardwareInfo ChunkHardwareInfo { get; }

        string ProcName { get; }

        int UserId { get; }

        string SystemLocalization { get; }

        string AppLocalization { get; }

        string SdkPlatformName { get; }
    }
}
