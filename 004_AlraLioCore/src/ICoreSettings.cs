/*
 * Declares persisted core settings: a previous event id, a launch count, an old version string and
 * an upgrade flag with its Upgrade call.
 */
namespace AlraLioCore
{
    /// <summary>
    /// Interface ICoreSettings
    /// </summary>
    public interface ICoreSettings
    {
        string PreviousEventId { get; set; }

        uint LaunchCount { get; set; }

        string ProductOldVersionString { get; set; }

        bool CallUpgrade { get; set; }

        void Upgrade();
    }
}
